namespace State3D { public partial class StateApi : _3dstate._3D { } }
