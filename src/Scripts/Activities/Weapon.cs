/*
 * Base for weapon activities that looks up a weapon model by uid in the injected model database
 * and returns its Clone rather than the stored instance.
 */
namespace Survival.Activities
{
    using Models;
    using Other;
    using Survival.Weapon.Models;
    using Zenject;

    public class Weapon : AudioActivity
    {
        [Inject] private WeaponModels _weaponsDB;

        protected Weapon(ArmsData armsData, AudioPlayer audioPlayer) : base(armsData, audioPlayer)
        {
        }

        protected WeaponModel GetWeapon(string uid)
        {
            var model = _weaponsDB.Get(uid).Clone();
            return model;
        }
    }
}
