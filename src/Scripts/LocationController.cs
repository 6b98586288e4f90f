/*
 * Declares LocationController, a class with no fields or methods.
 */
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.UIController
{
    public class LocationController
    {
        
    }
}
