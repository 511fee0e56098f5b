/*
 * Base for defence towers. Once a tower is constructed, Update turns its world canvas toward the
 * camera. On its first constructed frame, if exactly one constructed tower exists, it announces
 * gremlins and starts their spawning aimed at this tile. After that it fires at most once per
 * rateOfFire seconds at the nearest collider tagged Gremlin within 0.2 units, using a bullet from
 * the shared object pool.
 */
using System.Collections.Generic;
using Residuum.UI;
using UnityEngine;

namespace Residuum.Structure.Tower {
	public abstract class Tower : Structure {
		/// <summary>
		/// This is set on the first constructed frame, so the tower count and the fire-timer setup
		/// run only once per tower.
		/// </summary>
		private            bool   _once;
		protected          Camera _mainCamera;
		public override    bool   IsResource    => false;
		public override    bool   IsCollector   => false;
		public override    bool   IsPowered     { get; set; }
		public override    bool   CanBePowered  { get; set; }
		public override    bool   CanUseWater   { get; set; }
		public override    bool   UsingWater    { get; set; }
		public override    bool   IsConstructed { get; set; }
		public override    Coroutine                  Construction { get; set; }
		/// <summary>
		/// Seconds between shots, and also the delay before the first shot.
		/// </summary>
		private            float                      rateOfFire   = 1f;
		private            float                      _nextFireTime;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 1);
				return d;
			}
		}


		public override void Start() { }

		public override int BufferSize => 0;

		public override T Self<T>() { return new SelfReturner(this).GetSelf<T>(); }

		public override float Health {
			get => _health;
			set {
				if (_health > value && value % 1 == 0) {
					HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
				}

				_health = value;

				if (_health <= 0) this.Tile.StructureType = Type.Nothing;
			}
		}

		public override void Update() {
			if (!IsConstructed) return;


			Vector3 cameraPosition = _mainCamera.transform.position;
			WorldDisplay.transform.LookAt(cameraPosition, Vector3.up);
			WorldDisplay.transform.Rotate(0, 180, 0);

			if (!_once) {
				int  i = 0;
				_once = true;
				_nextFireTime = Time.time + rateOfFire;
				foreach (KeyValuePair<Tile, Structure> t in Factory.TilesWithStructures) {
					if (t.Value is Tower && t.Value.IsConstructed) i++;
				}

				// Each tower counts only once. A tower built later therefore finds two or more
				// constructed towers and does not start spawning again.
				if (i == 1) {
					NotificationHandler.Notify("Watch out! There are Gremlins coming for your resources!");
					PuppetMaster.CanGremlinsSpawn = true;
					PuppetMaster.StartSpawnAndTarget(3, this.Tile);
				}
			}

			var hitColliders = Physics.OverlapSphere(InstantiatedPrefab.transform.position, 0.2f);
			if (Time.time < _nextFireTime) return;

			// Adding to the previous due time keeps a fixed rhythm: if a shot was due at 5 and
			// this check runs at 5.3, the next is due at 6. The slot is used up even when no
			// gremlin is found.
			_nextFireTime += rateOfFire;

			GameObject closestGremlin = null;

			// This keeps the collider nearest the tower's position; on a tie the earlier collider
			// stays.
			foreach (Collider c in hitColliders) {
				if (c.gameObject.CompareTag("Gremlin")) {
					if (closestGremlin == null || Vector3.Distance(InstantiatedPrefab.transform.position, closestGremlin.transform.position) >
						Vector3.Distance(InstantiatedPrefab.transform.position, c.transform.position)) {
						closestGremlin = c.gameObject;
					}
				}
			}

			if (closestGremlin == null) return;

			// The tagged collider sits on a child object. Fire reads the Gremlin component from
			// this parent object.
			closestGremlin = closestGremlin.transform.parent.gameObject;

			Fire(closestGremlin);
		}

		private void Fire(GameObject objectToHit) {
			GameObject bullet = ObjectPooler.SharedInstance.GetPooledObject();
			// When the pool has no bullet free, this shot is skipped, and its fire slot has
			// already been used.
			if (bullet == null) return;

			// The bullet gets the gremlin's position at the moment of firing, not its live
			// transform, along with the Gremlin component.
			Vector3 goToPosition = objectToHit.transform.position;

			bullet.transform.position = InstantiatedPrefab.transform.position;
			bullet.transform.rotation = Unity.Mathematics.quaternion.identity;


			bullet.GetComponent<Bullet>().goToPosition   = goToPosition;
			bullet.GetComponent<Bullet>().gremlinToAttack = objectToHit.GetComponent<Gremlin>();
			bullet.SetActive(true);
		}
	}
}
