/*
 * Shows a fabric station panel with a single "Output" grid. On top of the shared station
 * behaviour, OpenCraftWindow shows one cell per result of the recipe and hides the rest.
 */
using System;
using Acme.Helpers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIFabricPanel : UIStationAbstractPanel
    {
        public override void ContainerRegister()
        {
            _containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
        }

        public void Listen(string headerLable, Action onCollect, Action onVideo, UIDragItem dragItem)
        {
            Listen(headerLable, onCollect, dragItem, onVideo);
        }

        public override void OpenCraftWindow(StationRecipe reciept)
        {
            var container = GetConteiner("Output");
            
            for (var i = 0; i < container.Cells.Length; i++)
            {
                var cell = container.Cells[i];
                // Example: four cells and a recipe with two results show cells 0 and 1 with icon
                // and amount, and hide cells 2 and 3. A null recipe hides every cell.
                if (reciept != null && i < reciept.Result.Length)
                {
                    var ing = reciept.Result[i];
                    // SetActive is called only when the cell is hidden, which avoids redundant
                    // activation calls.
                    if (!cell.gameObject.activeSelf)
                    {
                        cell.gameObject.SetActive(true);
                    }
                    cell.SetBackground(ing.Item.Icon, ing.Amount.ToString());
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }
        }
    }
}
