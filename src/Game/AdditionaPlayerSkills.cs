/*
 * An empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace Game
{
    public class AdditionaPlayerSkills : MonoBehaviour
    {

    }
}
