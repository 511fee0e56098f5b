/*
 * Spawns, tracks and commands gremlins and minions through shared static state. ReloadDictionaries
 * must run first, since the Gremlins and Minions lists start null. Main must be set before
 * RandomEvent or StartSpawnAndTarget is used, because their coroutines run on it. RandomEvent
 * periodically spawns a wave on a random built tile. SpawnAndTarget then sends that many gremlins,
 * chosen from all that exist, after the tile.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Residuum.Scene;
using Residuum.Structure;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Residuum
{
    public static class PuppetMaster
    {
        public static Transform                GremlinParent;
        public static Transform                MinionParent;
        public static List<GameObject>         Gremlins;
        public static List<GameObject>         Minions;
        public static Tile                     PoolTile;
        public static Main                     Main;

        /// <summary>
        /// Gates RandomEvent's waves; the timer keeps cycling while it is false.
        /// </summary>
        public static bool CanGremlinsSpawn;
        
        
        public static void ReloadDictionaries()
        {
            Gremlins = new List<GameObject>();
            Minions  = new List<GameObject>();
        }

        /// <summary>
        /// Each gremlin lands 1 to 3 units past the tile on x and z, and its height is set to half
        /// its first child's renderer height.
        /// </summary>
        public static void SpawnGremlins(int numberOfGremlins, Tile tile)
        {
            for (var i = 0; i < numberOfGremlins; i++)
            {
                var gremlin    =  Object.Instantiate(Residuum.GremlinPrefab, tile.transform.position, Quaternion.identity);
                gremlin.transform.parent = GremlinParent;
                Gremlins.Add(gremlin);
                var g         = gremlin.transform.position;
                var rend      = gremlin.transform.GetChild(0).GetComponent<Renderer>();
                g             = new Vector3(g.x + Random.Range(-1f, 1f) + 2,  rend.bounds.size.y/2, g.z + Random.Range(-1f, 1f) + 2);
                gremlin.transform.position = g;
            }
            _spawned = true;
        }

        public static void FixedUpdate()
        {
            
        }

        /// <summary>
        /// Waits 300 to 1200 real-time seconds, may attack a random tile with a structure, then
        /// schedules itself again, so the cycle continues while Main runs.
        /// </summary>
        public static IEnumerator RandomEvent()
        {
            yield return new WaitForSecondsRealtime(Random.Range(300, 1200));
            // With no tile holding a structure yet (a loaded game whose node is not placed) no
            // wave comes this time, and the next event is still scheduled.
            if (CanGremlinsSpawn && Factory.TilesWithStructures.Count > 0) {
                // Integer Random.Range excludes its maximum, so a wave has 1 to 10 gremlins and
                // the index always falls inside the tile list.
                StartSpawnAndTarget(Random.Range(1, 11), Factory.TilesWithStructures.ToArray()[Random.Range(0, Factory.TilesWithStructures.Count)].Key);
            }
            // Each event starts a fresh coroutine for the next one instead of looping.
            Main.StartCoroutine(RandomEvent());
        }

        /// <summary>
        /// Picks distinct gremlins by rejection: a repeated index undoes the step with i--, so the
        /// guard above is what keeps the loop finite. Asking for all 5 of 5 gremlins keeps drawing
        /// until every index has come up.
        /// </summary>
        public static void TargetBuilding(int numberOfGremlins, Tile tile)
        {
            if (numberOfGremlins > Gremlins.Count)
            {
                Debug.Log("Number of gremlins is higher than gremlins that exist!");
                return;
            }
            var hit = new List<int>();
            for (var i = 0; i < numberOfGremlins; i++)
            {
                var nextNum = Random.Range(0, Gremlins.Count);
                if (!hit.Contains(nextNum))
                {
                    Gremlins[nextNum].GetComponent<Gremlin>().StartAttack(tile);
                    hit.Add(nextNum);
                }
                else
                {
                    i--;
                }
            }
        }

        /// <summary>
        /// Minions are jittered at most 0.05 on x and z (indices 0 and 2) and share spawnTile as
        /// currentTile. Each is added both to Minions and to the returned list of Minion
        /// components.
        /// </summary>
        public static List<Minion> SpawnMinions(int numberOfMinions, Tile spawnTile)
        {
            var minions = new List<Minion>();
            for (var i = 0; i < numberOfMinions; i++)
            {
                var spawnPos = spawnTile.transform.position;
                spawnPos[0] += Random.Range(-0.05f, 0.05f);
                spawnPos[2] += Random.Range(-0.05f, 0.05f);
                var minion   =  Object.Instantiate(Residuum.MinionPrefab , spawnPos, Quaternion.identity);
                minion.transform.parent = MinionParent;
                minions.Add(minion.GetComponent<Minion>());
                Minions.Add(minion);
                minion.GetComponent<Minion>().currentTile = spawnTile;
                var newPos         = minion.transform.position;
                newPos             = new Vector3(newPos.x, minion.transform.GetChild(0).GetComponent<Renderer>().bounds.size.y/2, newPos.z);
                minion.transform.position = newPos;
            }

            return minions;
        }
        
        /// <summary>
        /// Uses the same rejection sampling as TargetBuilding. When the request exceeds
        /// Minions.Count it moves none and returns an empty list; otherwise it returns the
        /// GameObjects it moved.
        /// </summary>
        public static List<GameObject> MoveMinions(int numberOfMinions, Tile tile)
        {
            if (numberOfMinions > Minions.Count)
            {
                Debug.Log("Number of gremlins is higher than gremlins that exist!");
                return new List<GameObject>();
            }
            var chosenMinions = new List<GameObject>();
            var hit = new List<int>();
            for (var i = 0; i < numberOfMinions; i++)
            {
                var nextNum = Random.Range(0, Minions.Count);
                if (!hit.Contains(nextNum))
                {
                    Minions[nextNum].GetComponent<Minion>().MoveTo(tile);
                    hit.Add(nextNum);
                    chosenMinions.Add(Minions[nextNum]);
                }
                else
                {
                    i--;
                }
            }

            return chosenMinions;
        }

        /// <summary>
        /// Destroys every tracked minion and empties the list; gremlins are untouched.
        /// </summary>
        public static void ClearMinions()
        {
            foreach (var minion in Minions) {
                Object.Destroy(minion);
            }
            
            Minions.Clear();
        }

        public static void StartSpawnAndTarget(int numberOfGremlins, Tile tile) {
            Main.StartCoroutine(SpawnAndTarget(numberOfGremlins, tile));
        }

        /// <summary>
        /// Set by SpawnGremlins and consumed by SpawnAndTarget.
        /// </summary>
        private static bool _spawned;

        private static IEnumerator SpawnAndTarget(int numberOfGremlins, Tile tile) {
            SpawnGremlins(numberOfGremlins, tile);
            // SpawnGremlins sets _spawned before returning, so this wait is already met. Resetting
            // the flag afterwards returns it to false for the next wave.
            yield return new WaitUntil(() => _spawned);
            _spawned = false;
            TargetBuilding(numberOfGremlins, tile);
        }
    }
}
