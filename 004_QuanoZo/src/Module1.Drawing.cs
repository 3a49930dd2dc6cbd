using System;
using System.Collections.Generic;
using System.Drawing;
using Qdraw;

/// <summary>
/// Module1's managed helpers that the force diagrams and the model owners call and no file declared:
/// the colour legend of a diagram and the release of the kernel models.
/// </summary>
internal partial class Module1
{
    /// <summary>True when the diagram's values cross or touch zero, so the legend starts at 0.</summary>
    internal static bool bxh(Dictionary<int, Dictionary<double, double>> posToValByElement)
    {
        bool hasPos = false, hasNeg = false;
        foreach (var ele in posToValByElement.Values)
            foreach (var v in ele.Values)
            {
                if (v >= 0) hasPos = true;
                if (v <= 0) hasNeg = true;
            }
        return hasPos && hasNeg;
    }

    /// <summary>The legend's colours from the smallest value (blue) to the largest (red), ten steps.</summary>
    internal static List<Color> bxj(double maxVal, double minVal)
    {
        var colors = new List<Color>();
        for (int i = 0; i < 10; i++)
        {
            double t = i / 9.0;
            colors.Add(Color.FromArgb((int)(255 * t), (int)(255 * (1 - Math.Abs(2 * t - 1))), (int)(255 * (1 - t))));
        }
        return colors;
    }

    /// <summary>
    /// Draws the legend into model: one coloured bar per colour across width, of the given height, and
    /// the value at each bar's left edge above it, the unit after the last.
    /// </summary>
    internal static void bxv(double maxVal, double minVal, List<Color> colors, double width, double height, double textHeight, string unit, ref C3dGmodel model)
    {
        double step = width / colors.Count;
        for (int i = 0; i < colors.Count; i++)
        {
            model.addRectangle(i * step, 0, (i + 1) * step, height, colors[i]);
            model.addText(bxm(minVal + (maxVal - minVal) * i / colors.Count, -2).ToString(), i * step, height, textHeight);
        }
        model.addText(bxm(maxVal, -2) + " " + unit, width, height, textHeight);
    }

    internal static unsafe void qmodel_destruct_destroy(CQmodel* model, uint flags) { ZalveZo.Module1.DeleteQmodel(model, flags); }

    internal static unsafe void qmodel_rfa_destruct_destroy(CQmodelRfa* model, uint flags) { ZalveZo.Module1.DeleteQmodelRfa(model, flags); }

    internal static unsafe void bqz(CQmodelRfa* model, uint flags) { ZalveZo.Module1.DeleteQmodelRfa(model, flags); }

    /// <summary>Releases the kernel's module state.</summary>
    [System.Runtime.InteropServices.DllImport(Kernel, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    internal static extern void ModuleNativeCleanup();
}
