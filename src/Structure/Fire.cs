/*
 * Defines the Fire structure: not a resource and not a collector, costing one Dirt, with no
 * buffer, empty Start and Update, and the shared NullPrefab and NullSprite instead of art of its
 * own. Its only state is the auto-properties and the inherited _health, which the Health setter
 * updates.
 */
using UnityEngine;

namespace Residuum.Structure
{
    public class Fire : Structure
    {
        public override string Name => "Fire";

        public override GameObject Prefab => Residuum.NullPrefab;

        public override Sprite Sprite => Residuum.NullSprite;
        
        public override void Update()
        {
            
        }

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; }
        public override Coroutine Construction { get; set; }

        /// <summary>
        /// The getter builds a new dictionary on every read, so a caller that edits the result
        /// leaves later reads unchanged.
        /// </summary>
        public override System.Collections.Generic.Dictionary<Inventory.Type, int> ResourceCost => new System.Collections.Generic.Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Dirt, 1}
        };

        public override int BufferSize => 0;
        public override void Start()
        {
            
        }

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }
        
        public override float Health
        {
            get => _health;
            set
            {
                // The health image is hidden only on whole-number drops to 0 or more; 12.5 to 9.5
                // hides nothing, while 12 to 9 hides index 0. A drop below 0 only clears the tile.
                if (_health > value && value % 1f == 0f && value >= 0f)
                {
                    HealthImages[(int) value / 10].SetActive(false);
                }

                _health = value;
                if (_health <= 0f)
                {
                   // At exactly 0 both steps run: index 0 of HealthImages is hidden first, then
                   // the tile's type is set to Nothing.
                   Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
