/*
 * Serializes a scene's build index and exposes it read-only through BuildIndex.
 */
using UnityEngine;

namespace Alreto
{
    [System.Serializable]
    public class SceneField
    {
        [SerializeField] private int buildIndex;

        public int BuildIndex => buildIndex;
    }
}
