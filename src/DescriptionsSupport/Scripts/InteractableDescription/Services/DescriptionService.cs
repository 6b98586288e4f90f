/*
 * Scene component that receives the AddDescription and AddObjectDescription signals by injection
 * and exposes an AddObject entry point taking a BaseObjectDescription.
 */
using InteractableDescription.Signals;
using Zenject;
using InteractableDescription.Views;
using InteractableDescription.Test;
using UnityEngine;

namespace InteractableDescription.Services
{
	public class DescriptionService : MonoBehaviour
    {
        [Inject] private AddDescription _addDescription;
        [Inject] private AddObjectDescription _addObjectDescription;

        public void AddObject(BaseObjectDescription baseObject)
        {
        }
    }
}
