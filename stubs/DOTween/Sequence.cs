// Replacement for DOTween (DG.Tweening): tweens and callbacks played one after another.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Item> _items = new List<Item>();

        internal Sequence() : base(null, 0f)
        {
        }

        internal override bool TargetGone => _items.Exists(i => !i.Done && i.Tween != null && i.Tween.TargetGone);

        internal void Add(Tween tween, TweenCallback callback, float length)
        {
            if (tween != null)
            {
                tween.nested = true;
            }
            _items.Add(new Item { At = duration, Length = length, Tween = tween, Callback = callback });
            duration += length;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float time)
        {
            foreach (var item in _items)
            {
                if (item.Done || time < item.At)
                {
                    continue;
                }
                if (item.Tween == null)
                {
                    item.Done = true;
                    item.Callback?.Invoke();
                }
                else
                {
                    item.Done = item.Tween.Goto(time >= item.At + item.Length ? item.Length : time - item.At);
                }
            }
        }

        internal override void Rewind()
        {
            foreach (var item in _items)
            {
                item.Done = false;
                item.Tween?.ResetLoops();
            }
        }

        private sealed class Item
        {
            public float At;
            public float Length;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }
    }
}
