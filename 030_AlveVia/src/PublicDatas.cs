/*
 * Declares shared types: a host platform enum, a Revit version enum keyed by year, a delegate
 * taking an old and a new parent id, and a struct of pick-root criteria.
 */
using BrabeRex;
using IFCExchanger;

namespace AlveVia
{
        public enum PlatformType
        {
            AutoCAD = 1,
            /// <summary>
            /// Revit is zero, so a default PlatformType value is Revit.
            /// </summary>
            Revit = 0,
        }

        public enum RevitVersion
        {
            /// <summary>
            /// Each value equals its year, so (int)RevitVersion.R2020 is 2020.
            /// </summary>
            R2015 = 2015,
            R2016 = 2016,
            R2017 = 2017,
            R2018 = 2018,
            R2019 = 2019,
            R2020 = 2020,
            R2021 = 2021,
            R2022 = 2022,
            R2023 = 2023,
            R2024 = 2024,
        }

        public delegate void UpdateChildSHRelation(string oldParentId, string newParentId);

        #region Inner data structures

        public struct PickRootCondition
        {
            public Vector3D m_refVec;
            public DirectionWithPipeRel m_dirWithRefVecRel;
            public bool m_bUsesearchVec;
            public Vector3D m_searchVec;
            /// <summary>
            /// Paired with m_pointS and m_pointE; as struct fields, every flag defaults to false.
            /// </summary>
            public bool m_bUseRange;
            public Point3D m_pointS;
            public Point3D m_pointE;
            public bool m_bProjectInPlane;
            public double m_pickDiameter;
            public bool m_bUseProjVec;
            public Vector3D m_projVec;
            public bool m_bUseBeamCondition;
            public BeamCondition m_BeamCondition;
        };

        #endregion
}
