namespace State3D
{
    /// <summary>
    /// The engine's imports stand once, in _3dstate._3D; this name reaches them by derivation.
    /// </summary>
    public partial class StateEngine3D : _3dstate._3D
    {
    }

    public enum Color_flags : uint { ALPHA_FOR_COLOR = 0 }
}
