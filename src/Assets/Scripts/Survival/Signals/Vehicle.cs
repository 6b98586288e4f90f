/*
 * Zenject signal types for vehicles. Each starts with a string, and three of them add an int, a
 * float or a VehicleChanges value.
 */
using Survival.Ai.Vehicles;
using Zenject;

namespace Survival.Signals
{
    public class VehicleArrivedToPoint : Signal<string, int, VehicleArrivedToPoint> { }

    public class VehiclePause : Signal<string, float, VehiclePause>{}
    public class VehicleDestroy : Signal<string, VehicleDestroy>{}
    public class VehicleManagement : Signal<string, VehiclesSpawingManager.VehicleChanges, VehicleManagement>{}
}
