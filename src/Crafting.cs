/*
 * Holds inspector-assigned references to a content panel, row and button prefabs, two text fields
 * and a button object, with no behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;

namespace Residuum
{
	public class Crafting : MonoBehaviour
	{
		public GameObject contentPanel;
		public GameObject rowPrefab;
		public GameObject craftingButtonPrefab;
		public TextMeshProUGUI nameText;
		public TextMeshProUGUI descriptionText;
		public GameObject craftButton;
	}
}
