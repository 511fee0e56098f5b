/*
 * Saves and loads game state with BinaryFormatter at a fixed file in the persistent data folder.
 * Save packs the given nodes, the technologies whose UnlockedTech flag is true, the pool's minion
 * count and the pool tile's inventory into a SaveGame. Load reads that back through a binder that
 * limits which types may be built. With no file, Load builds a starter node, captures it as a new
 * SaveGame and destroys it. Delete removes the file, so the next Load takes the starter path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using Residuum.Structure;
using Residuum.Structure.Resource;

namespace Residuum
{
	public static class Data
	{
		/// <summary>
		/// The save file inside the persistent data folder.
		/// </summary>
		public static readonly string SavePath = Path.Combine(Application.persistentDataPath, "residuum.save");

		[System.Serializable]
		public class SaveGame
		{
			public Node.SerializableNode[] nodes;
			public Research.Technologies[] unlockedTechnology;
			public int minionCount;
			public InventoryData poolInventoryData;

			public SaveGame(IEnumerable<Node> nodes, IEnumerable<Research.Technologies> unlockedTechnology, int minionCount, InventoryData poolInventoryData)
			{
				this.nodes = (from node in nodes select new Node.SerializableNode(node)).ToArray();
				this.unlockedTechnology = unlockedTechnology.ToArray();
				this.minionCount = minionCount;
				this.poolInventoryData = poolInventoryData;
			}
			
			[System.Serializable]
			public class InventoryData
			{
				public float[] items0;
				public float[] items1;

				/// <summary>
				/// Splits the inventory into parallel arrays, with items0[i] holding the item type
				/// as a number and items1[i] its count, in the dictionary's enumeration order.
				/// </summary>
				public InventoryData(Inventory inventory)
				{
					items0 = new float[inventory.ItemValue.Count];
					items1 = new float[inventory.ItemValue.Count];
					for (var i = 0; i < inventory.ItemValue.Count; i++)
					{
						items0[i] = (int) inventory.ItemValue.ToArray()[i].Key;
						items1[i] = inventory.ItemValue.ToArray()[i].Value;
					}
				}

				public Inventory Deserialize()
				{
					var inventory = new Inventory();
					for (var i = 0; i < items0.Length; i++)
					{
						// Starts from a fresh Inventory with empty dictionaries, so only saved
						// types get entries; for example, items0 = {3} and items1 = {12} give
						// ItemValue[Wood] = 12.
						inventory.ItemValue[(Inventory.Type)(int)items0[i]] = (int)items1[i];
					}
					return inventory;
				}
			}
		}

		private sealed class SaveGameBinder : SerializationBinder
		{
			public override System.Type BindToType(string assemblyName, string typeName)
			{
				var type = System.Type.GetType(typeName + ", " + assemblyName, false);
				if (type == null || !IsAllowed(type))
				{
					throw new SerializationException("Unexpected type in save file: " + typeName);
				}
				return type;
			}

			/// <summary>
			/// Allows any type from this game's assembly, but from the core library only
			/// primitives, strings and System.Collections.Generic types; an array is checked by its
			/// element type, and a generic type by every type argument.
			/// </summary>
			private static bool IsAllowed(System.Type type)
			{
				if (type.IsArray)
				{
					return IsAllowed(type.GetElementType());
				}
				if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
				{
					return false;
				}
				if (type.Assembly == typeof(Data).Assembly)
				{
					return true;
				}
				return type.Assembly == typeof(object).Assembly &&
				       (type.IsPrimitive || type == typeof(string) || type.Namespace == "System.Collections.Generic");
			}
		}

		public static void Save(IEnumerable<Node> nodes)
		{
			var stream = new FileStream(SavePath, FileMode.Create);
			var formatter = new BinaryFormatter();
			formatter.Serialize(stream,
				new SaveGame(nodes, Research.UnlockedTech.Where(techUnlocked => techUnlocked.Value).Select(techUnlocked => techUnlocked.Key),
					Structure.Pool.instance.Minions.Count, new SaveGame.InventoryData(Structure.Pool.instance.Tile.Inventory)));
			stream.Close();
		}

		public static SaveGame Load()
		{
			if (File.Exists(SavePath))
			{
				using var stream = new FileStream(SavePath, FileMode.Open);
				var formatter = new BinaryFormatter();
				formatter.Binder = new SaveGameBinder();

				var loadedGame = formatter.Deserialize(stream) as SaveGame;
				stream.Close();
				return loadedGame;
			}
			
			//No Save Yet -> start Game with new Save
			var node = new GameObject().AddComponent<Node>();
			node.Initialize(Pathfinder.GlobalGraph, true, false);

			// The starter layout puts a pool at tile [4][4] and a hut at [4][1], whose world
			// display is its prefab's child named Canvas. Resource tiles follow, and
			// SpreadResources then runs twice.
			node.tiles[4][4].StructureType = Structure.Structure.Type.Pool;
			node.tiles[4][1].StructureType = Structure.Structure.Type.DirtHut;
			node.tiles[4][1].structure.WorldDisplay =
				node.tiles[4][1].structure.InstantiatedPrefab.transform.Find("Canvas").gameObject;

			node.tiles[1][1].StructureType = Structure.Structure.Type.Dirt;
			node.tiles[7][1].StructureType = Structure.Structure.Type.Stone;
			node.tiles[1][7].StructureType = Structure.Structure.Type.Forest;
			node.tiles[2][2].StructureType = Structure.Structure.Type.Forest;

			node.tiles[6][6].StructureType = Structure.Structure.Type.Forest;
			node.tiles[7][7].StructureType = Structure.Structure.Type.Residuum;

			node.SpreadResources();
			node.SpreadResources();

			var saveGame = new SaveGame(new[] { node }, new Research.Technologies[]{ }, 0, new SaveGame.InventoryData(new Inventory()));
			// The temporary node exists only to be captured into the SaveGame, so its GameObject
			// is destroyed once the snapshot is taken.
			Object.Destroy(node.gameObject);
			PuppetMaster.ClearMinions();
			return saveGame;
		}

		public static void Delete()
		{
			if (File.Exists(SavePath))
			{
				File.Delete(SavePath);
			}
		}
	}
}
