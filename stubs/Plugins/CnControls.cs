// Stand-in for the CnControls on-screen joystick plugin: a small working replacement. The virtual
// axes hold what the touch screen's stick sets (Engine.Stick); untouched they read 0.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => Engine.GetVirtualAxis(axisName);
    }
}
