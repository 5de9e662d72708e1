/*
 * Enumerations shared by the editor. BuildDlgAction and ZoomFactorValue set explicit values, and
 * the others number from zero.
 */
using System;

namespace HMEdit
{
    public enum BuildDlgAction
    {
        Build = 1,
        Run = 2,
        /// <summary>
        /// 3 equals Build | Run (1 | 2).
        /// </summary>
        BuildAndRun = 3,
    }
    public enum HMControllerType
    {
        Keyboard,
        Pad1
    }

    public enum GenerationMethod
    {
        None,
        Random,
        Perlin
    }

    public enum PencilMode
    {
        Select,
        Raise,
        Lower,
        Smooth,
        Noise
    }

    public enum ZoomFactorValue
    {
        x1 = 1,
        x2 = 2,
        x4 = 4,
        x8 = 8,
        x16 = 16,
        x32 = 32,
    }
}
