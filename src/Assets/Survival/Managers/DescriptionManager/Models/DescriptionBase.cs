/*
 * Keeps a serialized list of descriptions that are looked up by ID. AddData merges downloaded
 * entries into the list, and Clear empties it.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;

[CreateAssetMenu(fileName = "LinksBase", menuName = "Description/LinksBase")]
public class DescriptionBase : DownloadableScriptableObject
{
	[SerializeField]
	private List<Description> _descriptions;

	public Description GetDescription(string id)
	{
		// Searches the list in order and returns the first entry whose ID matches, or the default
		// value when none matches.
		return _descriptions.Find(f => f.ID == id);
	}

    public override void Clear()
    {
        _descriptions.Clear();
    }
    public void AddData(IEnumerable<Description> array)
    {
	    foreach (var description in array)
	    {
			// Upserts by ID: a match is overwritten at its index, so the list order is kept. If
			// the input repeats an ID, the later entry wins.
			var index = _descriptions.FindIndex(f => f.ID == description.ID);
			if (index != -1)
			{
				_descriptions[index] = description;
			}
			else
			{
				_descriptions.Add(description);
			}
		}
    }
}
