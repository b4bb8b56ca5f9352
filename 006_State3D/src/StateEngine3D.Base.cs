namespace State3D { public partial class StateEngine3D : _3dstate._3D { } }
