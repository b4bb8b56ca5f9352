using System.Runtime.InteropServices;

namespace State3D
{
    /// <summary>
    /// The engine's imports stand once, in _3dstate._3D; this name reaches them by derivation.
    /// </summary>
    public partial class StateEngine3D : _3dstate._3D
    {
        [DllImport("3DSTATE8.dll")]
        public static extern void STATE_object_rotate_z(uint object_handle, double degrees, TransformationSpace space_flag);
        [DllImport("3DSTATE8.dll")]
        public static extern void STATE_camera_move(uint camera_handle, Direction space_flag, double x, double y, double z);
    }

    public enum TransformationSpace { TS_GLOBAL = 0 }

    public enum Direction { Forward = 0 }

    public enum Color_flags : uint { ALPHA_FOR_COLOR = 0 }
}
