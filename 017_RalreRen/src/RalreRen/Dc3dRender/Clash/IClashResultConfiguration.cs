namespace RalreRen.Dc3dRender.Clash {
    using Autodesk.Revit.DB;

    /// <summary>
    /// The colours and the on/off switch of a clash result display.
    /// </summary>
    public interface IClashResultConfiguration {
        void SetColor(ColorWithTransparency softColor, ColorWithTransparency hardColor);

        void SetRenderEnabled(bool ifRenderEnabled);
    }
}
