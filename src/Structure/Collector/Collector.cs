/*
 * Base for structures that add a resource to their tile's inventory on a timer. A subclass Start
 * fills CollectionRate, MaxInventory, DelayTime, WorldDisplay and MainCamera. Update then turns
 * WorldDisplay toward the camera and, once IsConstructed is true, counts down _currentTime. On
 * each tick it adds CollectionRate of GatheredResource to Tile.Inventory while the stock is under
 * MaxInventory and power allows, and it shows the stock in the canvas text. SetData sets the icon
 * and mesh material from GatheredResource.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Collector
{
    public abstract class Collector : Structure
    {
        /// <summary>
        /// Units added per tick in one step, so the stock can pass MaxInventory: 29 under a cap of
        /// 30 with a rate of 2 becomes 31.
        /// </summary>
        protected int CollectionRate;
        protected int MaxInventory;
        protected float DelayTime;
        protected GameObject WorldDisplay;
        protected Camera MainCamera;
        /// <summary>
        /// Seconds until the next collection attempt; it starts at 0, so the first constructed
        /// frame tries at once.
        /// </summary>
        private float _currentTime;
        private TextMeshProUGUI _text;
        protected Animator _animator;
        
        public override bool IsResource => false;
        public override bool IsCollector => true;
        public override bool IsPowered { get; set; } = false;
        public override bool CanBePowered { get; set; } = false;
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; } = false;
        public override Coroutine Construction { get; set; }
        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>();
        public override int BufferSize => 0;

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }


        public override float Health
        {
            get => _health;
            // A drop to a whole number hides the image at index value / 10, floored at 0: 35 to 30
            // hides image 3, and 5 to -5 hides image 0; rises and fractional values hide none.
            set
            {
                //Used for when building/object takes hit
                if (_health > value && value % 1 == 0)
                {
                    HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
                }

                _health = value;
                if (_health <= 0)
                {
                    Tile.StructureType = Type.Nothing;
                }
            }
        }

        public override void Start()
        {
        }

        public Inventory.Type GatheredResource { get; set; }

        public void SetData()
        {
            WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                Factory.CreateStructure(Tile.Inventory.TypeConversion[GatheredResource]).MakeStructure().Sprite;
            if (GatheredResource == Inventory.Type.Lead)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.leadMaterial;
            }

            if (GatheredResource == Inventory.Type.ResiduumMaterial)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.residuumMaterial;
            }

            if (GatheredResource == Inventory.Type.Iron)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.ironMaterial;
            }

            if (GatheredResource == Inventory.Type.Gold)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.goldMaterial;
            }
        }

        public override void Update()
        {
            // Looked up once on the first Update; it sits on the parent of the icon Image that
            // Start and SetData set.
            if (_text == null)
            {
                _text = WorldDisplay.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();
            }

            Vector3 cameraLocation = MainCamera.transform.position;
            WorldDisplay.transform.LookAt(cameraLocation, Vector3.up);
            // LookAt aims the canvas's forward axis at the camera, so the half turn shows its
            // front face instead of its mirrored back.
            WorldDisplay.transform.Rotate(0, 180, 0);

            if (!IsConstructed)
            {
                return;
            }

            _currentTime -= Time.deltaTime;

            if (_currentTime <= 0)
            {
                if (Tile.Inventory.ItemValue[GatheredResource] < MaxInventory)
                {
                    // A powerable collector gathers only while powered; one that cannot be powered
                    // always gathers.
                    if (IsPowered)
                    {
                        CollectResource();
                    }
                    else if (!CanBePowered)
                    {
                        CollectResource();
                    }
                }

                // Reset even when nothing was gathered, so a full or unpowered collector retries
                // every DelayTime seconds.
                _currentTime = DelayTime;
            }

            _text.text = $"{Tile.Inventory.ItemValue[GatheredResource]}";
        }

        private void CollectResource()
        {
            Tile.Inventory.ItemValue[GatheredResource] += CollectionRate;
        }
    }
}
