using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Containers;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    /// <summary>
    /// Station panel with an extra output grid and a recipe list. The list and the craft view
    /// replace each other on screen.
    /// </summary>
    public class UIManufacturePanel : UIStationAbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _gridOutput;
        [SerializeField] private GameObject _recipesPanel;
        [SerializeField] private GameObject _craftPanel;
        [SerializeField] private UISimpleButton _recipesButton;
        [SerializeField] private UIRecipeSlot _recipePrefab;
        [SerializeField] private Transform _recipesContent;
        [SerializeField] private Image _progress;
        [SerializeField] private Text _timer;

        [Inject] private LocalizationManager _localization;

        private readonly List<UIRecipeSlot> _recipeSlots = new List<UIRecipeSlot>();

        public bool RecipieWindowOpen { get; private set; }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // The output grid is added after the base containers, under the key "Output".
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }

        public void Listen(string header, IStorage backpack, StationRecipe[] recipes, Action onRecipes,
            Action onSpeedUp, Action onCollect, Action<int> onRecipeSelect, UIDragItem dragItem)
        {
            Listen(header, onCollect, dragItem, onSpeedUp);
            _recipesButton.Listen(onRecipes);

            // Slots are pooled. New ones are created only when there are more recipes than slots,
            // and surplus slots are hidden, not destroyed.
            for (var i = 0; i < recipes.Length; i++)
            {
                if (_recipeSlots.Count <= i)
                {
                    _recipeSlots.Add(Instantiate(_recipePrefab, _recipesContent, false));
                }

                // Each recipe is shown by its first result item, so a recipe with an empty Result
                // fails here.
                var item = recipes[i].Result[0].Item;
                _recipeSlots[i].name = "Recipe." + item.Uid.Uid;
                _recipeSlots[i].Set(_localization.Get(item.Uid.Uid, "Name"), item.Icon);
                // The index reported to onRecipeSelect is the position in the recipes array passed
                // to this call.
                _recipeSlots[i].Listen(i, onRecipeSelect);
                _recipeSlots[i].gameObject.SetActive(true);
            }

            for (var i = recipes.Length; i < _recipeSlots.Count; i++)
            {
                _recipeSlots[i].gameObject.SetActive(false);
            }
        }

        public override void Unlisten()
        {
            _recipesButton.Unlisten();
            // Hidden pooled slots are unlistened too.
            foreach (var slot in _recipeSlots)
            {
                slot.Unlisten();
            }

            base.Unlisten();
        }

        public void OpenRecipiesPanel()
        {
            RecipieWindowOpen = true;
            _recipesPanel.SetActive(true);
            _craftPanel.SetActive(false);
            _recipesButton.gameObject.SetActive(false);
        }

        public override void OpenCraftWindow(StationRecipe recipe)
        {
            RecipieWindowOpen = false;
            _recipesPanel.SetActive(false);
            _craftPanel.SetActive(true);
            base.OpenCraftWindow(recipe);
        }

        public void ShowRecipiesButton()
        {
            _recipesButton.gameObject.SetActive(true);
        }

        public void Set(long estimated, float normalized)
        {
            // Negative estimates show 00:00. Hours are dropped, so 3725 s shows 02:05.
            var time = TimeSpan.FromSeconds(Math.Max(0, estimated));
            _timer.text = $"{time.Minutes:00}:{time.Seconds:00}";
            // The fill is inverted: normalized 0.25 leaves the image 0.75 filled.
            _progress.fillAmount = 1f - normalized;
        }
    }
}
