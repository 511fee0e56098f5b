/*
 * Moves the object toward goToPosition at 0.5 units per second each frame; once within 0.001 of
 * it, subtracts damage from the target gremlin's Health, if one is set, and deactivates itself.
 */
using UnityEngine;

namespace Residuum
{
	public class Bullet : MonoBehaviour
	{
		public Vector3 goToPosition;
		public Gremlin gremlinToAttack;
		public float damage;

		private void Update()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}
			
			var step = 0.5f * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, goToPosition, step);

			if (Vector3.Distance(transform.position, goToPosition) < 0.001f)
			{
				if (gremlinToAttack == null)
				{
					gameObject.SetActive(false);
					return;
				}
				
				gremlinToAttack.GetComponent<Gremlin>().Health -= damage;
				gameObject.SetActive(false);
			}
		}
	}
}
