/*
 * Serializable pairing of a drop container with a place slot. -1 means no slot, which
 * EnvironmentModel.GetPlaceForDropContainer turns into the model's own transform.
 */
using System;
using Survival.Components;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands
{
	[Serializable]
	public class DropContainersForIsland
	{
		public DropContainerComponent Container;
		public int Place = -1;
	}
}
