/*
 * Contract exposing a settable station recipe, timing values, and operations to calculate steps,
 * execute them and reset.
 */
using Survival.Models;

namespace Containers.Models
{
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }

        long Estimaged { get; }

        int Duration { get; }

        bool RecipeIsActual();

        int CalculateSteps();

        int Execute(int delta);

        void Reset();
    }
}
