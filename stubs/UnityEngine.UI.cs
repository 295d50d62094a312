// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): the pieces src/ uses, with their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T>(T arg);

	public class UnityEventBase<T> where T : Delegate
	{
		protected readonly List<T> listeners = new List<T>();

		public void AddListener(T call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(T call)
		{
			listeners.Remove(call);
		}
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke()
		{
			listeners.ToList().ForEach(call => call());
		}
	}

	public class UnityEvent<T> : UnityEventBase<UnityAction<T>>
	{
		public void Invoke(T arg)
		{
			listeners.ToList().ForEach(call => call(arg));
		}
	}
}

namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public readonly UnityEvent onClick = new UnityEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable)
			{
				onClick.Invoke();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		private bool _isOn;
		public readonly UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn != value)
				{
					_isOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable)
			{
				isOn = !isOn;
			}
		}
	}

	// Keeps its value within minValue..maxValue, in whole numbers when wholeNumbers is set.
	public class Slider : Selectable
	{
		private float _value, _maxValue = 1;
		public float minValue;
		public bool wholeNumbers;
		public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float maxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				this.value = _value;
			}
		}

		public float value
		{
			get { return _value; }
			set
			{
				float min = wholeNumbers ? (float)Math.Ceiling(minValue) : minValue;
				float max = wholeNumbers ? (float)Math.Floor(_maxValue) : _maxValue;
				float kept = Math.Min(Math.Max(wholeNumbers ? (float)Math.Round(value) : value, min), max);
				if (kept != _value)
				{
					_value = kept;
					onValueChanged.Invoke(kept);
				}
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public Vector2 normalizedPosition;

		public float horizontalNormalizedPosition
		{
			get { return normalizedPosition.x; }
			set { normalizedPosition.x = value; }
		}

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition.y = value; }
		}
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize;
	}
}
