/*
 * Base for structures that decide, on a timer, whether they supply power. A subclass Start must
 * create CurrentPowered and set MaxPowered and _mainCamera, and may set RequiresFuel and
 * DelayTime, because Update reads them once IsConstructed is true. Each tick, GeneratePower sets
 * _localPowered from a Dust stock or from the water flags. Whenever it is false, Update sets
 * IsPowered false on every structure listed in CurrentPowered and empties the list. This class
 * only removes from that list and never adds to it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Generator
{
    public abstract class GeneratorBase : Structure
    {
        protected bool RequiresFuel = false;
        private bool _localPowered = false;
        public List<Tile> CurrentPowered;
        protected int MaxPowered = 0;
        /// <summary>
        /// Starts at 0, so the first constructed frame runs a tick; with DelayTime left at 0, a
        /// tick runs every frame.
        /// </summary>
        private float _currentTime = 0f;
        protected float DelayTime;
        public int MaxFuel;
        protected Camera _mainCamera;


        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; } = false;
        public override bool CanBePowered { get; set; } = false;
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; } = false;
        public override Coroutine Construction { get; set; }

        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Dirt, 1},
        };

        public override int BufferSize => 0;

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }


        public override float Health
        {
            get => _health;
            set
            {
                //Used for when building/object takes hit
                if (_health > value && value % 1 == 0)
                {
                    HealthImages[Math.Max((int) value / 10, 0)].SetActive(false);
                }

                _health = value;
                if (_health <= 0)
                {
                    Tile.StructureType = Type.Nothing;
                }
            }
        }

        public override void Update()
        {
            if (!IsConstructed)
            {
                return;
            }
            
            Vector3 cameraLocation = _mainCamera.transform.position;
            if (WorldDisplay)
            {
                WorldDisplay.transform.LookAt(cameraLocation, Vector3.up);
                WorldDisplay.transform.Rotate(0, 180, 0);
            }

            

            // When more than MaxPowered tiles are listed, the timer stops: no Dust is burned and
            // _localPowered keeps its last value, as for a WoodTurbine with 5 tiles listed.
            if (CurrentPowered.Count <= MaxPowered)
            {
                _currentTime -= Time.deltaTime;
                if (_currentTime <= 0)
                {
                    GeneratePower();
                    
                    Debug.Log(Tile.Inventory.ItemValue[Inventory.Type.Dust]);
                    _currentTime = DelayTime;
                }
            }

            // Runs on every constructed frame, not only on ticks, so tiles listed after power was
            // lost are cut off on the next frame as well.
            if (CurrentPowered.Count > 0 && !_localPowered)
            {
                foreach (var tile in CurrentPowered)
                {
                    Debug.Log("removing power ");
                    tile.structure.IsPowered = false;
                }
                CurrentPowered.Clear();
            }
        }

        private void GeneratePower()
        {
            // Dust is taken from this generator's own tile inventory, not from the tiles it
            // powers.
            if (RequiresFuel)
            {
                // Uses one Dust per tick. With no Dust, the generator is unpowered.
                if (Tile.Inventory.ItemValue[Inventory.Type.Dust] > 0)
                {
                    _localPowered = true;
                    Tile.Inventory.ItemValue[Inventory.Type.Dust] -= 1;
                }
                else
                {
                    _localPowered = false;
                }
            }
            else
            {
                // Both flags are needed: a generator that can use water but has UsingWater false
                // stays unpowered.
                if (CanUseWater && UsingWater)
                {
                    _localPowered = true;
                }
                else
                {
                    _localPowered = false;
                }
            }
        }
    }
}
