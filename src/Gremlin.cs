using System.Collections;
using System.Collections.Generic;
using Residuum.Structure;
using Residuum.Structure.Resource;
using UnityEngine;

namespace Residuum
{
	public class Gremlin : MonoBehaviour
	{
		public float speed;
		public float attackSpeed;
		public int attackDamage;
		public Tile currentTile;
		public GameObject worldDisplay;
		public List<GameObject> healthImages;
		
		private float _health = 5f;

		public float Health
		{
			get => _health;

			set
			{
				// A health image is hidden only when health drops to a whole number; that number
				// is used as the index, so 5 images cover health 4 down to 0 (health 4 hides image
				// 4), and a drop below 0 hides image 0.
				if (_health > value && value % 1 == 0)
				{
					healthImages[System.Math.Max((int) value, 0)].SetActive(false);
				}
				_health = value;

				// Dropping to zero or below destroys the gremlin and drops it from
				// PuppetMaster.Gremlins, so a later wave cannot pick it; a later setter may still
				// touch the destroyed object.
				if (_health <= 0)
				{
					PuppetMaster.Gremlins.Remove(gameObject);
					Destroy(gameObject);
				}
			}
		}

		private readonly int _moving = Animator.StringToHash("Moving");

		private void Start()
		{
			_isAttacking = false;
			_maxSpeed = speed;
			_moveState = false;
			_mainCamera = Camera.main;
			_pathPositions = new List<Vector3>();
		}

		private void Update()
		{
			var mainCameraPosition = _mainCamera.transform.position;

			worldDisplay.transform.LookAt(mainCameraPosition, Vector3.up);
			// LookAt points the display's forward at the camera; turning 180 degrees makes its
			// face show to the camera instead of its back.
			worldDisplay.transform.Rotate(0f, 180f, 0f);
			
			
			if (_moveState && !_isAttacking)
			{
				Move();
			}
		}

		public void StartAttack(Tile tileToAttack)
		{
			StartCoroutine(Attack(tileToAttack));
		}

		private IEnumerator Attack(Tile tileToAttack)
		{
			if (!tileToAttack.structure.IsConstructed)
			{
				yield break;
			}
			
			MoveTo(tileToAttack);
			// Waits until the gremlin reaches the last path point, which MoveTo has offset to stop
			// just beside the target tile.
			yield return new WaitUntil(() => Mathf.Abs(Vector3.Distance(transform.position,
				_pathPositions[_path.Count - 1])) < 0.002f);

			while (tileToAttack.structure.Health > 0)
			{
				tileToAttack.structure.Health -= attackDamage;
				yield return new WaitForSecondsRealtime(attackSpeed);
			}
			// Attacks tick in real time, ignoring time scale; once the structure's health reaches
			// zero the tile is cleared.
			tileToAttack.StructureType = Structure.Structure.Type.Nothing;
		}

		private void Move()
		{
			// Within 0.0375 of a waypoint the speed for the next leg is set: halved on resource
			// tiles and quartered on water, only when at full speed, so it never compounds; it
			// goes back to full speed only near a waypoint that is not a resource.
			if (Mathf.Abs(Vector3.Distance(transform.position,
				_pathPositions[_pathIndex])) < 0.0375f)
			{
				if (_path[_pathIndex].Tile.structure is Resource && Mathf.Abs(speed - _maxSpeed) < 0.001f)
				{
					speed = (speed * 0.5f);
					if (_path[_pathIndex].Tile.StructureType == Structure.Structure.Type.Water)
					{
						speed = (speed * 0.5f);
					}
				}
				else if (_path[_pathIndex].Tile.structure is not Resource)
				{
					speed = _maxSpeed;
				}
			}
			
			// Arrival uses a tighter 0.001875 threshold than the slowdown check above.
			if (Mathf.Abs(Vector3.Distance(transform.position,
				_pathPositions[_pathIndex])) < 0.001875f)
			{
				currentTile = _path[_pathIndex].Tile;
				_pathIndex++;
				if (_pathIndex <= _path.Count - 1)
				{
					return;
				}

				_moveState = false;
				transform.GetChild(0).GetComponent<Animator>().SetBool(_moving, false);
				return;
			}
			
			transform.position = Vector3.MoveTowards(transform.position, _pathPositions[_pathIndex],
				speed * Time.deltaTime);
			transform.LookAt(_pathPositions[_pathIndex]);
		}

		public void MoveTo(Tile goToTile)
		{
			_moveState = true;
			transform.GetChild(0).GetComponent<Animator>().SetBool(_moving, true);

			// Paths always start from the tile with the highest row and column indices in the
			// target's node and are reversed so index 0 is the start.
			_path = Pathfinder.Path(goToTile.node.tiles[goToTile.node.tiles.Count - 1][
				goToTile.node.tiles.Count - 1].pathNode, goToTile.pathNode);
			_path.Reverse();
			_pathIndex = 0;
			
			_pathPositions.Clear();
			foreach (var t in _path)
			{
				_pathPositions.Add(t.Position);
			}
			// The final point is pushed 0.0375 off the tile centre along the approach axis, with
			// random sideways jitter, so several gremlins spread out around a target.
			var tmp = _pathPositions[_path.Count - 1];

			// A one-point path (a target on the path's starting tile) keeps its point as it is.
			if (_path.Count == 1) return;
			if (_pathPositions[_path.Count - 2].x - _pathPositions[_path.Count - 1].x == 0)
			{
				if (_pathPositions[_path.Count - 2].z - _pathPositions[_path.Count - 1].z > 0)
				{
					tmp[2] += 0.0375f;
				}
				else
				{
					tmp[2] -= 0.0375f;
				}
				
				tmp[0] += Random.Range(-0.0375f, 0.0375f);
			}
			else
			{
				if (_pathPositions[_path.Count - 2].x - _pathPositions[_path.Count - 1].x > 0)
				{
					tmp[0] -= 0.0375f;
				}
				else
				{
					tmp[0] += 0.0375f;
				}
				
				tmp[2] += Random.Range(-0.0375f, 0.0375f);
				
			}
			_pathPositions[_path.Count - 1] = tmp;
		}

		private bool _isAttacking;
		private Coroutine _attackRoutine;
		private bool _moveState;
		private int _pathIndex;
		private List<Pathfinder.Graph.Node> _path;
		private float _maxSpeed;
		private Camera _mainCamera;
		private List<Vector3> _pathPositions;
	}
}
