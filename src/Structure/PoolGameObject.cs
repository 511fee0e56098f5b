/*
 * Drives the pool's in-world visuals. Each frame it turns a display toward the main camera. Each
 * fixed step it animates a shader value on the mesh and, once the pool tile has an inventory,
 * refreshes up to four slots with the largest stored amounts and matching sprites. It reads the
 * pool through PuppetMaster.PoolTile, so it depends on Pool.Start having set that tile.
 */
using System.Linq;
using TMPro;
using UnityEngine;

namespace Residuum.Structure
{
    public class PoolGameObject : MonoBehaviour
    {

        public GameObject worldDisplay;
        public GameObject mesh;
        private Renderer _renderer;
        private MaterialPropertyBlock _propBlock;
        /// <summary>
        /// Resolved once to an integer id, so each fixed step sets the float without a name lookup.
        /// </summary>
        private static readonly int ShaderVector = Shader.PropertyToID("Vector1_45298f11bed64959bfebca4f51a40bca");
        private float _time;
        private int _timeDirection;

        private Camera _mainCamera;
        // Start is called before the first frame update
        void Start()
        {
            _renderer = mesh.GetComponent<Renderer>();
            _propBlock = new MaterialPropertyBlock();
            _renderer.GetPropertyBlock(_propBlock);
            _timeDirection = 1;
            _mainCamera = Camera.main;
        }

        // Update is called once per frame
        void Update()
        {
            _renderer.GetPropertyBlock(_propBlock);
            var cameraPos = _mainCamera.transform.position;
            // LookAt aims the display's forward axis at the camera, and the 180° yaw then points
            // it away, keeping the display squared to the view each frame.
            worldDisplay.transform.LookAt(cameraPos, Vector3.up);
            worldDisplay.transform.Rotate(0f, 180f, 0f);
        }


        private void FixedUpdate()
        {
            if (PuppetMaster.PoolTile.Inventory != null)
            {
                UpdateDisplay();
            }

            // _time runs between 0 and 1 in steps of 0.001, about 1000 fixed steps each way,
            // reversing at either end; it may pass a bound by one step before turning.
            if (_time >= 1f)
            {
                _timeDirection = -1;
            }
            else if (_time <= 0f)
            {
                _timeDirection = 1;
            }

            _time += 0.001f * _timeDirection;
            _renderer.GetPropertyBlock(_propBlock);
            _propBlock.SetFloat(ShaderVector, _time);
            _renderer.SetPropertyBlock(_propBlock);
        }

        private void UpdateDisplay()
        {
            // Largest amounts first, so the four slots show the four biggest stacks.
            var orderedInventory = PuppetMaster.PoolTile.Inventory.ItemValue.OrderByDescending((pair) => pair.Value);

            int AmountOfDisplaysUsed = 0;
            foreach (var v in orderedInventory)
            {
                if(v.Key == 0)
                    continue;
                if (AmountOfDisplaysUsed < 4)
                {
                    worldDisplay.transform.GetChild(AmountOfDisplaysUsed).GetComponent<TextMeshProUGUI>().text =
                        $"{v.Value}";
                    worldDisplay.transform.GetChild(AmountOfDisplaysUsed).GetChild(0).GetComponent<UnityEngine.UI.Image>()
                        .sprite =
                        Factory.CreateStructure(PuppetMaster.PoolTile.Inventory.TypeConversion[v.Key]).MakeStructure().Sprite;
                    AmountOfDisplaysUsed += 1;
                }
                else
                {
                    // Entries past the fourth only raise the counter. A slot that gets no entry in
                    // a pass keeps what it showed before.
                    AmountOfDisplaysUsed += 1;
                }
            }
        }
        
        



    }
}
