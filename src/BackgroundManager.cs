/*
 * Scrolls two side-by-side background Actors to the left each Update, but only while the app is
 * scrolling and not in editor mode. Once the first tile has moved a full TILE_SIZE past the left
 * edge, both tiles snap back to their starting positions so the pair repeats.
 */
namespace AppNamespace
{
    public class BackgroundManager
    {

        public const float TILE_SIZE = 318;

        private App m_App;

        public Actor[] m_Background;


        public BackgroundManager(App app)
        {
            m_App = app;


            

            m_Background = new Actor[2];

            m_Background[0] = new Actor();
            m_Background[1] = new Actor();
            m_Background[0].m_Position.Y = 0;
            m_Background[0].m_ZDistance = -8;
            m_Background[1].m_Position.Y = 0;
            m_Background[1].m_Position.X = TILE_SIZE;
            m_Background[1].m_ZDistance = -8;
        }
        public void Start()
        {
 
        }

        public void Update()
        {
            if (Program.m_App.m_bEditor == true)
                return;

            if (!Program.m_App.m_bScroll)
                return;

            m_Background[0].m_Position.X -= Program.m_App.m_ScrollSpeed;
            m_Background[1].m_Position.X -= Program.m_App.m_ScrollSpeed;
       
            // Running off screen (to the left)
            if (m_Background[0].m_Position.X < -TILE_SIZE)
            {
                // With a scroll speed of 2, tile 0 moves from -317 to -319, which passes -318, so
                // the tiles reset to 0 and 318 and stay exactly one TILE_SIZE apart.
                m_Background[0].m_Position.X = 0;
                m_Background[1].m_Position.X = TILE_SIZE;
            }
        }

        public void Draw()
        {
        }


    }


}
