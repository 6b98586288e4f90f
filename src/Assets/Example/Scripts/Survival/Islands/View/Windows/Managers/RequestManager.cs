/*
 * Manages the popup listing what an island requires before the player may go there. Open stores
 * the requirement list and island model, then fills the header and picture. Show rebuilds the
 * requirement cells from the stored requirements, so Open must run before Show. Each requirement
 * becomes one cell with the item's icon, localized name and required count. Both view buttons only
 * fire the back signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using DefaultNamespace.Survival.Islands;
using Survival.Islands.Data;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class
        RequestManager : AbstractWindowManager, IOpen<IslandCheckConditions.DataForRequirementWindow>, IPopUp
    {
        private readonly IslandConditionsView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly IslandPrefabs _islands;
        private readonly Items _items;
        private IslandRequiredModel _requirements;
        private IslandModel _model;
        public RequestManager(IslandConditionsView view, OnBack onBack, LocalizationManager localizationManager,
            IslandPrefabs islands, Items items) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _islands = islands;
            _items = items;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Old cells are cleared before new ones are built, so reopening for another island does
        /// not stack cells.
        /// </summary>
        public override void Show()
        {
            base.Show();
            _view.ClearCells();
            CreateRequestCells();
        }

        public void Open(IslandCheckConditions.DataForRequirementWindow value)
        {
            _requirements = value.Requirements;
            _model = value.Model;
            _view.SetTextDescription(_localizationManager.Get("Islands",_model.GetDescription()));
            _view.SetIcon(_islands.GetPicture(_model.IslandType));
        }

        private void CreateRequestCells()
        {
            foreach (IslandRequiredModel.Requirement requirement in _requirements.Requirements)
            {
                // Each requirement uid must exist in the item list, because the found item's Icon
                // is read directly. The name is looked up with the uid as table and "Name" as key.
                _view.CreateCell(_items.List.Find(i => requirement.Uid == i.Uid.Uid).Icon, _localizationManager.Get(requirement.Uid, "Name"), requirement.Count);
            }
        }
    }
}
