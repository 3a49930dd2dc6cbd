namespace RalreRen.Dc3dRender.Clash {
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Analysis;

    /// <summary>
    /// Where clash results are drawn: analysis display primitives in a view, or the DirectContext3D meshes.
    /// </summary>
    public interface IClashResultRenderManager {
        int AddSpatialFieldPrimitive();

        int AddSpatialFieldPrimitive(Curve curve, Transform trf, ColorWithTransparency color, bool ifSoftCollision);

        int AddSpatialFieldPrimitive(Face face, Transform trf, ColorWithTransparency color, bool ifSoftCollision);

        void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints fieldDomainPoints, FieldValues fieldValues, int resultIndex);

        void RemoveSpatialFieldPrimitive(int idx);

        void Clear();
    }
}
