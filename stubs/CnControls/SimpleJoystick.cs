// Stand-in for CnControls' SimpleJoystick: the on-screen joystick's settings, whether its base follows the
// finger (MoveBase) and jumps to where the finger lands (SnapsToFinger). Input reaches the game through the
// host's Input state, not through this component.
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        public bool MoveBase = true;
        public bool SnapsToFinger = true;
    }
}
