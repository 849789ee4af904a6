using Game.Cameras;
using Game.Console;
using Game.Core;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Empty component with no fields or methods.
    /// </summary>
    public class Main : MonoBehaviour
    {
    }
}
