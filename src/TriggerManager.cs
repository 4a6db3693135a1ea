using System.Collections.Generic;
using System.IO;

namespace AppNamespace
{
	/// <summary>
	/// Owns the triggers of the current level, read from its level file. A trigger is activated
	/// once the scrolled level position brings it to the right edge of the screen.
	/// </summary>
	class TriggerManager
	{
		public List<Trigger> m_Trigger = new List<Trigger>();

		public void Load(StreamReader inFile)
		{
			while (!inFile.EndOfStream)
			{
				Trigger trigger = new Trigger();
				trigger.Load(inFile);
				// A blank or comment line leaves the type unset and adds no trigger.
				if (trigger.m_Type != -1)
				{
					trigger.m_Id = m_Trigger.Count;
					m_Trigger.Add(trigger);
				}
			}
		}

		public void Save(StreamWriter outFile)
		{
			for (int i = 0; i < m_Trigger.Count; i++)
			{
				m_Trigger[i].Save(outFile);
			}
		}

		public void Update()
		{
			for (int i = 0; i < m_Trigger.Count; i++)
			{
				// Trigger X is in level pixels, so X - m_LevelPos is its screen X.
				if (m_Trigger[i].m_State == Trigger.TRIGGER_STATE.SUSPENDED && m_Trigger[i].m_Position.X - Program.m_App.m_LevelPos <= Program.m_App.m_fScreenX)
				{
					m_Trigger[i].Activate();
				}
				m_Trigger[i].Update();
			}
		}

		public void Render()
		{
			for (int i = 0; i < m_Trigger.Count; i++)
			{
				m_Trigger[i].Render();
			}
		}

		public void DeleteAll()
		{
			m_Trigger.Clear();
		}
	}
}
