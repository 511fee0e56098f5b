/*
 * Runs the game scene. Awake turns off vSync, sets the frame-rate target and reloads the static
 * tables. Start hands this scene's parents to PuppetMaster, starts its random events and applies
 * the save data read by Data.Load. FixedUpdate is passed on to PuppetMaster, and in Update two
 * keys log the placed structures and the queued tasks.
 */
using System.Collections.Generic;
using System.Linq;
using Residuum.Interaction;
using Residuum.Structure;
using UnityEngine;

namespace Residuum.Scene
{
    public class Main : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// Because it is static, other code can reach the save as Main.loadedSaveData, and it stays
        /// set after this scene until the next Start replaces it.
        /// </summary>
        [HideInInspector] public static Data.SaveGame loadedSaveData;
        [HideInInspector] public  Interaction.Interaction interaction;
        
        public GameObject debugMenu;
        public Transform minionParent;
        public Transform gremlinParent;
        public List<Structure.Structure> poweredStructures;
        #endregion

        #region Main Functions

        private void Awake()
        {
            // vSync is turned off because Unity ignores targetFrameRate while vSync is on.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 144;
            // The static tables are reloaded for every game, not only by the loading scene, so a
            // game started after Save & Exit keeps nothing of the last one.
            Research.ReloadDictionaries();
            PuppetMaster.ReloadDictionaries();
            Factory.ReloadDictionaries();
            TaskQueue.ReloadLists();
        }
        
        private void Start()
        {
            interaction = GetComponent<Interaction.Interaction>();
            if (Residuum.DebugMode)
            {
                debugMenu.SetActive(true);
                Debug.Log("Debug mode, enabling all technologies");
                // Every technology is marked unlocked. The save data applied later only sets
                // entries to true, so none of them is locked again.
                foreach (Research.Technologies unlock in System.Enum.GetValues(typeof(Research.Technologies)))
                    Research.UnlockedTech[unlock] = true;
            }

            // The parents and this instance are given to PuppetMaster before its coroutine starts,
            // so they are in place from the coroutine's first run.
            PuppetMaster.GremlinParent = gremlinParent;
            PuppetMaster.MinionParent = minionParent;
            PuppetMaster.Main = this;
            StartCoroutine(PuppetMaster.RandomEvent());
            loadedSaveData = Data.Load();
            // ToList makes a new list, so adding to or removing from placeableNodes does not
            // change the loaded save data.
            interaction.placeableNodes = loadedSaveData.nodes.ToList();
            foreach (var tech in loadedSaveData.unlockedTechnology)
                Research.UnlockedTech[tech] = true;
        }
        
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.H))
            {
                Debug.Log("Debugging Structures \n-------------------------------");
                foreach (var tilesWithStructure in global::Residuum.Structure.Factory.TilesWithStructures)
                {
                    // Nothing, Extension and Resource entries are skipped, so only the other
                    // structure types are logged.
                    if (tilesWithStructure.Value is Nothing || tilesWithStructure.Value is Extension ||
                        tilesWithStructure.Value is Structure.Resource.Resource)
                        continue;

                    Debug.Log("Tile: " + tilesWithStructure.Key.position + " | " + tilesWithStructure.Value + " | Constructed: " + tilesWithStructure.Value.IsConstructed);
                }
            }
            
            if (Input.GetKeyDown(KeyCode.T))
            {
                Debug.Log("Debugging Tasks \n-------------------------------");
                foreach (var task in TaskQueue.Tasks)
                {
                    Debug.Log("ID: " + task.UniqueID + " | Type: " + task.Type + " | Tile: " + task.Tile.position);
                }
            }
        }

        public void AllowGremlinSpawn()
        {
            PuppetMaster.CanGremlinsSpawn = true;
        }
        
        private void FixedUpdate()
        {
            PuppetMaster.FixedUpdate();
        }
        #endregion
    }
}
