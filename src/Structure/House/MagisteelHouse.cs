/*
 * Magisteel House: it holds nine minions and starts with 50 health. It has no cost override, so it
 * keeps House's cost of one Dirt.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class MagisteelHouse : House {
		public override string     Name   => "Magisteel House";
		public override GameObject Prefab => Residuum.MagisteelHousePrefab;
		public override Sprite     Sprite => Residuum.MagisteelHouseSprite;

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 9;
			Health       = 50;
			_mainCamera = Camera.main;
		}

		public override float Health => _health;
	}
}
