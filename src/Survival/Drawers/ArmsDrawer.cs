/*
 * Shows and animates the tool held in the arms. Start creates a hidden instance of every
 * configured tool mesh under _parent and plays Idle. Draw picks a tool by name, shows it and plays
 * its draw clip. Use and UseWeapon play an action clip and run a callback after a delay through
 * CompleteAction, and Disable hides the tool and cancels pending callbacks. _nextTime blocks Use
 * until the previous clip has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Drawers
{
    public class ArmsDrawer : MonoBehaviour
    {
        public bool IsDrawing { get; private set; }

        [SerializeField] private Animation _animator;
        
        /// <summary>
        /// Time.time before which Use is ignored.
        /// </summary>
        private float _nextTime;
        
        [SerializeField] private Transform _parent;

        [Inject] private Models.ArmsData _db;
        
        private Models.ToolsSettings _current;
        
        private readonly List<Models.ToolsSettings> _tools = new();

        public GameObject Current => _current == null ? null : _current.ObjectMesh;

        private void Start()
        {
	        IsDrawing = false;

	        foreach (var tools in _db.List)
	        {
		        var obj = Instantiate(tools.MeshObject, _parent, false);
		        obj.SetActive(false);


		        // Runtime copy that points at the spawned instance instead of the prefab.
		        var tool = new Models.ToolsSettings()
		        {
			        Name = tools.Name,
			        ObjectMesh = obj,
			        Draw = tools.Draw,
			        Use = tools.Use,
			        DelayDamage = tools.DelayDamage
		        };
		        
		        _tools.Add(tool);
	        }
	        
	        _animator.Play("Idle");
        }

		public void Disable()
        {
        	IsDrawing = false;
        	// Stopping the coroutines cancels any pending CompleteAction, so its action callback
        	// does not run.
        	StopAllCoroutines();
            if (_animator != null)
            {
                _animator.Play("Idle");
            }

            if (_current != null && _current.ObjectMesh != null)
            {
                _current.ObjectMesh.SetActive(false);
                _current = null;
            }
        }

        /// <summary>
        /// Ignored while a tool is drawn, until Disable is called; if several tools share the uid,
        /// the last one in the list is picked.
        /// </summary>
        public void Draw(ThingUse use, string uid)
        {
	        if (IsDrawing)
	        {
		        return;
	        }
	        
	        foreach (var tool in _tools)
	        {
		        if (tool.Name != uid)
			        continue;
		        
		        _current = tool;
	        }

	        if (_current == null)
		        return;

	        _current.ObjectMesh.SetActive(true);

	        IsDrawing = true;
	        // Use stays blocked until the draw clip has finished.
	        _nextTime = Time.time + _animator[_current.Draw].length;
	        _animator.Play(_current.Draw);
        }

        public void Use(ThingUse use, Action action, Action actionStart)
        {
	        if (Time.time < _nextTime)
		        return;
	        
	        if (_current == null)
		        return;
	        
	        // Blocks the next use for twice the clip length, so a 0.5 s clip blocks for 1 s.
	        _nextTime = Time.time + _animator[_current.Use].length * 2;
	        _animator.Play(_current.Use);
	        
	        // Hammers fire the callback halfway through the clip, 0.25 s for a 0.5 s clip; every
	        // other tool waits its configured DelayDamage.
	        var delay = use == ThingUse.Hammer || use == ThingUse.MetalHammer
		        ? _animator[_current.Use].length / 2
		        : _current.DelayDamage;

	        // Hooks are hidden when the callback fires, and every other tool stays visible.
	        var enabled = use != ThingUse.Hook && use != ThingUse.MetalHook;
	        StartCoroutine(CompleteAction(action, delay, enabled, actionStart));
        }

        /// <summary>
        /// Unlike Use, this neither checks nor sets _nextTime.
        /// </summary>
        public void UseWeapon(Action action, Action actionStart)
        {
	        if (_current == null)
		        return;
	        
	        // Hooks play Attack_Tools instead of their own use clip.
	        var name = _current.Name == "Hook" || _current.Name == "MetalHook" 
		        ? "Attack_Tools" 
		        : _current.Use;
	        
	        _animator.Play(name);
	        
	        StartCoroutine(CompleteAction(action, _current.DelayDamage, true, actionStart));
        }

        private IEnumerator CompleteAction(Action action, float timeBefore, bool enabled, Action actionStart)
        {
            // Runs neither callback once Disable has cleared IsDrawing.
            if (!IsDrawing) yield break;
            if (actionStart != null)
                actionStart();
            yield return new WaitForSeconds(timeBefore);
            _current.ObjectMesh.SetActive(enabled);
            action();
        }
    }
}
