/*
 * Serializable tutorial save record. TutorialManager sets its one flag once the tutorial is done
 * and stores it under "Tutorial.Data".
 */
using System;

namespace Save.Models
{
    [Serializable]
    public class TutorialJson
    {
        public bool IsTutorialDone;
    }
}
