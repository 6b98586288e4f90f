/*
 * Declares a recipe save/load class that has no members.
 */
using Acme.Cloud.DataService.Interfaces;
using Save.Models;
using Things.Models;
using Zenject;

namespace Survival.Controllers
{
    public class RecipesSaveLoadManager
    {
    }
}
