/*
 * Registers the advertising manager and an analytics controller as shared single instances, plus a
 * combined interstitial-and-video preload flag offered only when injecting into the manager.
 */
using Advertising;
using Advertising.Enums;

using Zenject;

public class AdvertiseZenjectInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<AdvertiseManager>().AsSingle();
        Container.BindInstance(AutoPreload.Interstitial | AutoPreload.Video).WhenInjectedInto<AdvertiseManager>();
        Container.BindInterfacesAndSelfTo<AnalyticsController>().AsSingle();
    }
}
