/*
 * Turns a duration in seconds into a coarse label on the sibling UI Text. Under one day it shows
 * whole hours; from one day up it shows whole days. The number is followed by one of three
 * localized word forms, chosen by the count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
        [RequireComponent(typeof(Text))]
        public class BuyMorePrintTime : MonoBehaviour
        {
                private Text _text;

                private void Start()
                {
                        _text = GetComponent<Text>();
                }

                public void Set(int timeInSeconds, string[] hours, string[] days)
                {
                        // Set can run before Unity calls Start, for example right after the window
                        // is instantiated, so the Text is fetched here when it is still missing.
                        if (_text == null)
                                Start();
                        if (timeInSeconds < 60 * 60 * 24)
                        {
                                // Integer division truncates: 5400 seconds gives 1, so the label
                                // is "1 " plus hours[0]. Anything under 3600 gives 0, which falls
                                // to hours[2].
                                int time = timeInSeconds / 3600;
                                _text.text = time + " ";
                                if (time == 1)
                                        _text.text += hours[0];
                                else if (time == 2)
                                        _text.text += hours[1];
                                else _text.text += hours[2];
                        }
                        else
                        {
                                // 90000 seconds gives 1 day and days[0], and 172800 gives 2 and
                                // days[1]. Counts of 3 and more use days[2], so both arrays need
                                // at least three entries.
                                int time = timeInSeconds / (60 * 60 * 24);
                                _text.text = time + " ";
                                if (time == 1)
                                        _text.text += days[0];
                                else if (time == 2)
                                        _text.text += days[1];
                                else _text.text += days[2];
                        }
                }
        }
}
