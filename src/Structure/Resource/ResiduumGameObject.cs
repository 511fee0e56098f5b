/*
 * Animates a shader float on a mesh's renderer. Each fixed step moves the value by 0.01, back and
 * forth between about 0 and 1. The value is written through a per-renderer MaterialPropertyBlock,
 * so the shared material is left unchanged.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Residuum.Structure.Resource {
	public class ResiduumGameObject : MonoBehaviour {
		public GameObject              mesh;
		private Renderer               _renderer;
		private MaterialPropertyBlock  _propBlock;
		private float                  _time;
		private int                    _timeDirection;
		
		/// <summary>
		/// The property ID is cached once, so each step skips the name lookup.
		/// </summary>
		private static readonly int ShaderVector = Shader.PropertyToID("Vector1_45298f11bed64959bfebca4f51a40bca");

		private void Start() {
			_renderer = mesh.GetComponent<Renderer>();

			_propBlock = new MaterialPropertyBlock();
			_renderer.GetPropertyBlock(_propBlock);

			_timeDirection = 1;
			// A random start puts separate instances out of phase. A negative start just climbs
			// toward 0 first.
			_time          = Random.Range(-0.9f, 0.9f);
		}

		private void Update() { _renderer.GetPropertyBlock(_propBlock); }

		private void FixedUpdate() {

			// The bounds are checked before the step, so the value can overshoot by one step:
			// 0.995 becomes 1.005, and only then turns down.
			if (_time >= 1) {
				_timeDirection = -1;
			} else if (_time <= 0) {
				_timeDirection = 1;
			}
				
			_time += 0.01f * _timeDirection;

			_renderer.GetPropertyBlock(_propBlock);
			_propBlock.SetFloat(ShaderVector, _time);
			_renderer.SetPropertyBlock(_propBlock);
		}
	}
}
