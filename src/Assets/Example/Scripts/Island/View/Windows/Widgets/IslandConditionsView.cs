/*
 * Popup view that lists an island's entry requirements as cells spawned under a parent transform,
 * together with a header text and picture. Callers run ClearCells before adding fresh cells
 * through CreateCell. The view tracks the cells it spawned, so clearing destroys only those.
 */
using System.Collections.Generic;
using DG.Tweening;
using ModestTree;
using Other.UISupport;
using Survival.Views.UIView;
using TMPro;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
    public class IslandConditionsView : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Transform _placeForCells;
        [SerializeField] private IslandConditionCell _cellPrefab;
        /// <summary>
        /// Holds only the cells this view instantiated; ClearCells destroys exactly these.
        /// </summary>
        private List<IslandConditionCell> _cells = new List<IslandConditionCell>();

        public void SetIcon(string sprite)
        {
            Debug.Log("set sprite " + sprite);
            UISupport.SetSprite(_icon,sprite);
        }
        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }

        public void ClearCells()
        {
            if (_cells.IsEmpty()) return;
            foreach (IslandConditionCell cell in _cells)
            {
                Destroy(cell.gameObject);
            }
            // Emptied after the destroy loop so the list does not keep references to destroyed
            // cells.
            _cells.Clear();
        }
        
        public void CreateCell(string sprite,string description, int amount)
        {
            Debug.Log("sprite=" + sprite);
            Debug.Log("descr="+description);
            Debug.Log("amount="+amount);
            // The cell is parented without keeping its world position, so it takes the parent's
            // layout space. It is then activated explicitly, so an inactive prefab still shows.
            var cell = Instantiate(_cellPrefab,_placeForCells,false);
            UISupport.SetSprite(cell.Image,sprite);
            cell.Description.text = description;
            cell.Amount.text = amount.ToString();
            cell.gameObject.SetActive(true);
            _cells.Add(cell);
        }


    }
}
