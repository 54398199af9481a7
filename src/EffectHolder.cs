/*
 * Drives a UI badge for a totem effect. SetEffect sets its image and how long it stays shown.
 * Update slides it right to a rest position, holds it there, then slides it back left and marks it
 * dead. MoveUp raises it in 72.5-unit steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectHolder : MonoBehaviour {

	public GameObject objHolder;
	public RectTransform trnTimer;

	bool _hasEffect;

	float _accu;
	float _up;

	bool _visible;
	bool _dead;

	SacrificeTotem.TotemType _type;

	public Texture[] Images;

	float _totalTime;

	float _startPositionX = -490f;
	float _endPositionX = -415f;

	float _speed = 300f;

	float _dir = 1f;
	// Use this for initialization
	void Start () {

	}

	public bool IsDead() {
		return _dead;
	}
	
	// Update is called once per frame
	void Update () {
		if (_hasEffect)
		{
			Vector3 localPos = transform.localPosition;
			if (_visible) 
			{
				_accu -= Time.deltaTime;
				if (_accu < 0f) 
				{
					_visible = false;
					_dir *= -1f;
				}
			} else 
			{
				// The badge moves at _speed units per second and starts with direction 1, so it
				// first travels right until it passes _endPositionX, where it is clamped and
				// shown.
				localPos.x += (_dir*_speed*Time.deltaTime);

				if (_dir < 0f) {
					if (localPos.x < _startPositionX) 
					{
						_dead = true;
					}
				}else 
				{
					if (localPos.x > _endPositionX) 
					{
						localPos.x = _endPositionX;
						_visible = true;
					}
				}
			}

			if (_up > 0f)
			{
				float mov = _speed*Time.deltaTime;
				localPos.y += mov;
				_up -= mov;
				// This cancels the overshoot: if the last step was 30 with 10 left, _up becomes
				// -20 and y is pulled back 20, so each rise is exactly 72.5.
				if (_up < 0f) {
					localPos.y += _up;
					_up = 0f;
				}
			}

			transform.localPosition = localPos;
		}
	}

	void SetHolderTexture(Texture t) 
	{
		objHolder.GetComponent<RawImage>().texture = t;
	}

	public void SetEffect(SacrificeTotem.TotemType type, int size, float time)
	{
		_type = type;
		_hasEffect = true;
		_accu = time;
		objHolder.GetComponent<RawImage>().texture = Images[(int)_type];
	}

	public void MoveUp() 
	{
		_up += 72.5f;
	}
}
