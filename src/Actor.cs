using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AppNamespace
{
    /// <summary>
    /// A model placed in the world: the base of Enemy and Player, and used alone for the
    /// background tiles. The position is in world units on the plane m_ZDistance; m_ScreenPos and
    /// the 2D bounds are the same in screen pixels, which the collisions use.
    /// </summary>
    public class Actor
    {
        // The number of frames a hit flashes the model, as Enemy's NumFlashFrames.
        public const int FLASH_ON = 3;

        public int m_Id = -1;
        public Vector2 m_Position;
        public Vector2 m_PrevPosition;
        public Vector2 m_Velocity;
        public Vector2 m_PrevVelocity;
        public Vector3 m_Rotation;
        public Vector3 m_PrevRotation;
        public Vector3 m_ScreenPos;
        public float m_ZDistance;
        public float m_fScale = 1.0f;
        public int m_FlashModel;
        public Vector2 m_ShakeVec;
        public Vector2 m_Bounds2DMin;
        public Vector2 m_Bounds2DMax;
        public Vector3 m_Bounds3DMin;
        public Vector3 m_Bounds3DMax;
        public Model m_Model;
        public Model m_ModelLOD;
        public Matrix[] m_Transforms;

        private float m_ShakeAmount;
        private float m_ShakeTime;

        public void SetModel(Model model, Model lod)
        {
            m_ModelLOD = lod;
            SetModel(model);
        }

        /// <summary>
        /// Changes the model and keeps the LOD model.
        /// </summary>
        public void SetModel(Model model)
        {
            m_Model = model;
            m_Transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(m_Transforms);
        }

        /// <summary>
        /// The model-space box of every vertex of the model, as EnemyManager.CalcModelSize measures
        /// the enemy types.
        /// </summary>
        public void CalcBounds3D()
        {
            m_Bounds3DMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            m_Bounds3DMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (ModelMesh mesh in m_Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    int stride = part.VertexBuffer.VertexDeclaration.VertexStride;
                    Vector3[] data = new Vector3[part.NumVertices];
                    part.VertexBuffer.GetData(part.VertexOffset * stride, data, 0, part.NumVertices, stride);
                    foreach (Vector3 v in data)
                    {
                        Vector3 p = Vector3.Transform(v, m_Transforms[mesh.ParentBone.Index]);
                        m_Bounds3DMin = Vector3.Min(m_Bounds3DMin, p);
                        m_Bounds3DMax = Vector3.Max(m_Bounds3DMax, p);
                    }
                }
            }
        }

        /// <summary>
        /// The screen box of the 3D bounds, scaled, turned by the yaw (by the whole rotation with
        /// bRotate) and placed at the position. Without bUseAll the box is flattened onto the
        /// actor's own depth, so only its face is measured.
        /// </summary>
        public void CalcBounds2D(bool bUseAll, bool bRotate)
        {
            Matrix rot = bRotate ? Matrix.CreateFromYawPitchRoll(m_Rotation.Y, m_Rotation.X, m_Rotation.Z) : Matrix.CreateRotationY(m_Rotation.Y);
            Vector3 pos = new Vector3(m_Position.X, m_Position.Y, m_ZDistance);
            m_Bounds2DMin = new Vector2(float.MaxValue, float.MaxValue);
            m_Bounds2DMax = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = new Vector3((i & 1) == 0 ? m_Bounds3DMin.X : m_Bounds3DMax.X,
                                        (i & 2) == 0 ? m_Bounds3DMin.Y : m_Bounds3DMax.Y,
                                        (i & 4) == 0 ? m_Bounds3DMin.Z : m_Bounds3DMax.Z);
                c = Vector3.Transform(c * m_fScale, rot);
                if (!bUseAll)
                    c.Z = 0;
                Vector3 s = Program.m_CameraManager3D.WorldToScreen(c + pos);
                m_Bounds2DMin = Vector2.Min(m_Bounds2DMin, new Vector2(s.X, s.Y));
                m_Bounds2DMax = Vector2.Max(m_Bounds2DMax, new Vector2(s.X, s.Y));
            }
        }

        /// <summary>
        /// The screen point of a world offset from the actor, e.g. where a speech bubble points.
        /// </summary>
        public Vector2 GetOffset3D(float x, float y, float z)
        {
            Vector3 s = Program.m_CameraManager3D.WorldToScreen(new Vector3(m_Position.X + x, m_Position.Y + y, m_ZDistance + z));
            return new Vector2(s.X, s.Y);
        }

        /// <summary>
        /// Shakes the drawn model by up to amount world units each way for time ms.
        /// </summary>
        public void SetShake(float amount, float time)
        {
            m_ShakeAmount = amount;
            m_ShakeTime = (float)Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds + time;
        }

        public void UpdateShake()
        {
            m_ShakeVec = Vector2.Zero;
            if (m_ShakeTime > Program.m_App.m_GameTime.TotalGameTime.TotalMilliseconds)
            {
                m_ShakeVec.X = ((float)Program.m_App.m_Rand.NextDouble() * 2 - 1) * m_ShakeAmount;
                m_ShakeVec.Y = ((float)Program.m_App.m_Rand.NextDouble() * 2 - 1) * m_ShakeAmount;
            }
        }

        public void Update()
        {
            if (m_FlashModel > 0)
                m_FlashModel--;
            UpdateShake();
        }
    }
}
