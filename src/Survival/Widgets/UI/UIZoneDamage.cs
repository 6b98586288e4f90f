/*
 * Lights one of four directional damage indicators, chosen by the horizontal angle between the
 * player's facing and the direction to the damage point. Within 45 degrees it is the front, beyond
 * 135 the back, and in between right or left by the sign of a 2D cross product.
 */
using DamageSystem.Interfaces;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
	public class UIZoneDamage : MonoBehaviour
	{
	    [Inject] private Movement _player;	    
	    [SerializeField] private UIAlphaDecaying _zoneFront;
	    [SerializeField] private UIAlphaDecaying _zoneBack;
	    [SerializeField] private UIAlphaDecaying _zoneRight;
	    [SerializeField] private UIAlphaDecaying _zoneLeft;
	    float _angle;
	    Vector3 _forward;
	    Vector3 _direction;
	 
	    public void Act(float amount, Vector3 damage)
	    {
	        _forward = new Vector3(_player.transform.forward.x, 0, _player.transform.forward.z);
	        _direction = (damage - _player.transform.position).normalized;
	        _direction.Set(_direction.x, 0, _direction.z);
	 
	        _angle = Vector3.Angle(_forward, _direction);
	 
	        if (_angle <= 45)
	            _zoneFront.Act(amount);
	        else if (_angle <= 135)
	        {
	            if (LeftOrRight(_direction, _forward) > 0)
	                _zoneRight.Act(amount);
	            else
	                _zoneLeft.Act(amount);
	        }
	        else
	            _zoneBack.Act(amount);
	    }
	 
	    /// <summary>
	    /// With forward (0,0,1) and direction (1,0,0) this gives 1, so a positive value means
	    /// right.
	    /// </summary>
	    static float LeftOrRight(Vector3 a, Vector3 b)
	    {
	        return a.x * b.z - a.z * b.x;
	    }
	}
}
