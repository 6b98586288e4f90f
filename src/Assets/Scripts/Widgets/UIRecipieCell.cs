/*
 * Shows a recipe card: the first result's icon and localized name, one image per consumed
 * ingredient, and a blocked overlay when it cannot be crafted. Awake collects the ingredient
 * images from the grid's children and the button on the same object; Listen and Unlisten pass on
 * to that button. Set fills the ingredient images in order and hides the ones left over.
 */
namespace Survival.Widgets
{
    using System;
    using Acme.Localization.Controllers;
    using Models;
    using Other.UISupport;
    using Things.Models;
    using UI;
    using UI.Button;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    [RequireComponent(typeof(InteractableInterface.StandartView.InteractableComponent))]
    public class UIRecipieCell : MonoBehaviour
    {
        [Inject]
        private LocalizationManager _localization;

        [SerializeField]
        private InteractableInterface.StandartView.InteractableComponent _interactable;
        [SerializeField]
        private GameObject 			_resource;
        [SerializeField]
        private Image 				_recipieIcon;
        [SerializeField]
        private Image 				_blockedSprite;
        [SerializeField]
        private GridLayoutGroup		_resourceGrid;
        [SerializeField]
        private Text				_recipieLable;

        private Image[] 			_resources;
        private UISimpleButton		_button; 

        public InteractableInterface.StandartView.InteractableComponent InteractableComponent => _interactable;

        /// <summary>
        /// Takes one Image per grid child, in order; a child without an Image leaves a null entry.
        /// The number of children caps how many ingredients can be shown.
        /// </summary>
        private void Awake()
        {
            var count = _resourceGrid.transform.childCount;
            _resources = new Image[count];

            for (var i = 0; i < count; i++)
            {
                var child = _resourceGrid.transform.GetChild(i);
                var image = child.GetComponent<Image>();
                _resources[i] = image;
            }
            
            // Listen and Unlisten both depend on this button being on the same object.
            _button = GetComponent<UISimpleButton>();
        }

        public void Listen(Action onClick)
            => _button.Listen(onClick);

        public void Unlisten()
            => _button.Unlisten();

        public void Set(StationRecipe recipie, bool canCreate = true)
        {
            // Only the first result is shown; an empty Result list fails here.
            var resun = recipie.Result[0];
            _recipieIcon.SetSprite(resun.Item.Icon);
            // The name is looked up by the thing's Uid under the "Name" key.
            _recipieLable.text = _localization.Get(resun.Thing.Uid, "Name");

            var i = 0;
            // Needs Consume to have no more entries than there are ingredient images.
            foreach (var ingredient in recipie.Consume)
            {
                var image = _resources[i];
                image.gameObject.SetActive(true);
                image.SetSprite(ingredient.Item.Icon);

                i++;
            }

            // Hides the images left after the ingredients; with 5 images and 3 ingredients, images
            // 3 and 4 are hidden.
            if (_resources.Length > i)
            {
                for (var view = i; view < _resources.Length; view++)
                {
                    var image = _resources[view];
                    image.gameObject.SetActive(false);
                }
            }

            CanCreate(canCreate);
        }

        /// <summary>
        /// The blocked overlay is visible exactly when crafting is not possible.
        /// </summary>
        public void CanCreate(bool isCan)
            => _blockedSprite.gameObject.SetActive(!isCan);
    }
}
