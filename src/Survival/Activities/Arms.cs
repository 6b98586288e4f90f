/*
 * Wraps ArmsDrawer to show what is held and to run use and weapon actions. Hammer and metal hammer
 * are drawn by their use name, anything else by the thing's uid, and drawing the name already
 * shown is skipped.
 */
using System;
using Containers.Models;
using Survival.Drawers;
using Things.Enums;
using Things.Models;

namespace Survival.Activities
{
    public class Arms
    {
        private readonly ArmsDrawer _drawer;
        private string _drawn;
        private Cell _craft;

        public Arms(ArmsDrawer drawer)
        {
            _drawer = drawer;
        }

        public void Draw(ThingType uid, ThingUse use)
        {
            // e.g. Draw(x, MetalHammer) uses the name "MetalHammer" whatever x is, so any thing
            // with that use shares one drawing.
            var name = use == ThingUse.Hammer || use == ThingUse.MetalHammer ? use.ToString() : uid.Uid;
            if (_drawer.IsDrawing && _drawn == name)
            {
                return;
            }

            // A different name replaces the current drawing, so the drawer is disabled first.
            if (_drawer.IsDrawing)
            {
                _drawer.Disable();
            }

            _drawn = name;
            _drawer.Draw(use, name);
        }

        public void Use(ThingUse use, Action action)
        {
            _drawer.Use(use, action, null);
        }

        public void UseWeapon(Action action, Action actionStart)
        {
            _drawer.UseWeapon(action, actionStart);
        }

        public void SetCraft(Cell cell)
        {
            // Clearing a craft cell that was set also disables the drawing; setting or replacing a
            // cell does not.
            if (cell == null && _craft != null)
            {
                Disable();
            }

            _craft = cell;
        }

        public void Disable()
        {
            _drawn = null;
            _drawer.Disable();
        }
    }
}
