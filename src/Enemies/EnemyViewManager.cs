/*
 * Gives each enemy a random look when it leaves the pool. A random colour pair and animation
 * offset are written to its mesh through a MaterialPropertyBlock, and the trail takes the base
 * colour. ToggleEnemyMovementEffect later sets one shader float on the same renderer. It reads the
 * existing block first so the earlier values remain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Enemies
{
    public class EnemyViewManager : MonoBehaviour
    {
        [SerializeField] private List<ColorConfig> randColorConfigs;

        [System.Serializable]
        private struct ColorConfig
        {
            public Color BaseColor;
            [ColorUsage(true, true)]
            public Color EyeEmmisionColor;
        }

        internal void SetupRandomEnemyView(Enemy enemy)
        {
            // A fresh block replaces whatever the renderer held, including any earlier
            // _ToggleValue.
            MaterialPropertyBlock matPropBlock = new MaterialPropertyBlock();

            // The float Range is inclusive, so each enemy gets its own offset in [0,100].
            var animOffset = Random.Range(0, 100f);
            matPropBlock.SetFloat("_StartOffset", animOffset);

            // The int Range excludes Count, so indices run from 0 to Count-1. An empty list makes
            // the indexing throw.
            var colorConfigIndex = Random.Range(0, randColorConfigs.Count);
            var colorConfig = randColorConfigs[colorConfigIndex];

            matPropBlock.SetColor("_Color", colorConfig.BaseColor);
            matPropBlock.SetColor("_Color_Emission", colorConfig.EyeEmmisionColor);

            enemy.MeshRenderer.SetPropertyBlock(matPropBlock);
            enemy.SetupTrailColor(colorConfig.BaseColor);
        }

        /// <summary>
        /// The renderer's block is read first, so colour and offset set in SetupRandomEnemyView
        /// stay.
        /// </summary>
        public void ToggleEnemyMovementEffect(Enemy enemy, bool enabled)
        {
            // Enabled writes 1 and disabled writes 0.
            var toggleValue = enabled ? 1f : 0f;
            MaterialPropertyBlock matPropBlock = new MaterialPropertyBlock();
            enemy.MeshRenderer.GetPropertyBlock(matPropBlock);
            matPropBlock.SetFloat("_ToggleValue", toggleValue);
            enemy.MeshRenderer.SetPropertyBlock(matPropBlock);
        }

        internal void ClearEnemyView(Enemy enemy)
        {
        }
    }
}
