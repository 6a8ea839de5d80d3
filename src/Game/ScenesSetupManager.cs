/*
 * Loads a list of scenes additively, strictly one after another, and can make a loaded scene the
 * active one.
 */
using System.Collections;
using System.Collections.Generic;
using Alreto;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    public class ScenesSetupManager : MonoBehaviour, ISetupable
    {

        [SerializeField]
        private SceneToLoadData[] scenesToLoad;


        public void Setup()
        {
            StartCoroutine(LoadScenes());
        }

        private IEnumerator LoadScenes()
        {
            for (int i = 0; i < scenesToLoad.Length; i++)
            {
                // Yielding the nested enumerator makes the coroutine wait until that scene has
                // finished loading before starting the next.
                yield return LoadScene(scenesToLoad[i]);
            }
        }

        private IEnumerator LoadScene(SceneToLoadData sceneData)
        {
            yield return null;

            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneData.SceneToLoad.BuildIndex, LoadSceneMode.Additive);
            asyncOperation.allowSceneActivation = false;
            Debug.Log("Pro :" + asyncOperation.progress);
            while (!asyncOperation.isDone)
            {
                // While activation is held back, Unity's loading progress stops at 0.9, so
                // reaching it means the load is ready and activation can be allowed.
                if (asyncOperation.progress >= 0.9f)
                {
                    asyncOperation.allowSceneActivation = true;
                }
                yield return null;
            }

            Scene scene = SceneManager.GetSceneByBuildIndex(sceneData.SceneToLoad.BuildIndex);
            // The scene is looked up by the same build index and becomes active only if it is
            // valid and flagged.
            if (scene.IsValid() && sceneData.setAsActive)
            {
                SceneManager.SetActiveScene(scene);
            }
        }

        [System.Serializable]
        private struct SceneToLoadData
        {
            public SceneField SceneToLoad;
            public bool setAsActive;

        }

    }

}
