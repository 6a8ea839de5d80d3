/*
 * Holds the game-wide score and resource counters and drives the game's phases by broadcasting to
 * lists of components filled in through Odin serialization. Awake publishes the single instance,
 * and Start loads the scenes, binds both counters to the UI, prepares a one-second difficulty
 * timer and shows the intro panel. When the UI raises OnGameStarted, StartGame starts that timer
 * and sets up every listed component. Pause, unpause and difficulty calls are forwarded to their
 * own lists in the same way.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class GameManager : SerializedMonoBehaviour
    {
        [OdinSerialize] private ISetupable scenesSetupable;
        [OdinSerialize] private List<ISetupable> setupables;
        [OdinSerialize] private List<IPausable> pausables;
        [OdinSerialize] private List<IDifficulty> difficultables;

        [SerializeField] private UIManager uimanager;

        private static GameManager _instance;
        /// <summary>
        /// Set in Awake, so components loaded with the same scene can read it from their own Start,
        /// which Unity runs only after those Awake calls.
        /// </summary>
        public static GameManager Instance => _instance;

        private ValueStorage resourceStorage;
        /// <summary>
        /// Created on first access, so callers get a storage even before Start has run.
        /// </summary>
        public ValueStorage Resource => resourceStorage ?? (resourceStorage = new ValueStorage());

        private ValueStorage score;
        public ValueStorage Score => score ?? (score = new ValueStorage());



        private void Awake()
        {
            _instance = this;
        }


        private void Start()
        {
            scenesSetupable.Setup();

            Score.OnValueChanged += uimanager.UpdateScore;
            Resource.OnValueChanged += uimanager.UpdateResource;

            gameTimer = new Timer(this);
            gameTimer.SetCycle(1f);
            gameTimer.OnCycle += IncreaseDifficulty;

            AudioManager.Instance.PlaySoundtrack();

            HandleIntroSetup();
        }

        private void HandleIntroSetup()
        {
            uimanager.SetupIntroPanel();
            uimanager.OnGameStarted += StartGame;
        }

        private void AddOneScore()
        {
            score.AddValue(1);
        }


        public void StartGame()
        {
            gameTimer.Start();
            // Unsubscribing here means a later OnGameStarted does not start the timer or set
            // things up a second time.
            uimanager.OnGameStarted -= StartGame;
            foreach (ISetupable item in setupables)
            {
                item.Setup();
            }
        }

        public void PauseGame()
        {
            foreach (IPausable item in pausables)
            {
                item.Pause();
            }
        }

        public void UnPause()
        {
            foreach (IPausable item in pausables)
            {
                item.UnPause();
            }
        }

        Timer gameTimer;


        public void IncreaseDifficulty()
        {
            foreach (IDifficulty item in difficultables)
            {
                item.IncreaseDifficulty();
            }

        }

        private void GetSetupables()
        {
            // Replaces the serialized list with every object that FindAllInterfacesOfType returns;
            // the two methods below do the same for their own lists.
            setupables = Utils.MonoExtensions.FindAllInterfacesOfType<ISetupable>().ToList();
        }

        private void GetPausables()
        {
            pausables = Utils.MonoExtensions.FindAllInterfacesOfType<IPausable>().ToList();
        }

        private void GetDifficultables()
        {
            difficultables = Utils.MonoExtensions.FindAllInterfacesOfType<IDifficulty>().ToList();
        }



        private void AddResource(int value)
        {
            Resource.AddValue(value);
        }

        private void AddScore(int value)
        {
            Score.AddValue(value);
        }

    }

}
