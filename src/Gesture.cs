/*
 * Turns Unity's pointer down, up and click callbacks on this object into six optional delegate
 * events, and stores the name of the last one fired in lastEvent. A press stamps holdBeginTime and
 * starts a 0.4 s coroutine. A release clears that stamp, so the hold event fires only if the
 * finger stays down for the whole wait. A fired hold sets isHold, which makes the click that
 * follows it get dropped. Each click raises clickCount and starts a 0.2 s coroutine that lowers it
 * again, so a second click inside that window sees 2 and fires the double click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

///<summary>
///<para>手势类，自定义了6种手势</para>
///<para>onDown:按下手指时执行一次</para>
///<para>onUp:抬起手指时执行一次</para>
///<para>onClick:执行一次，长按或多点触控时不生效</para>
///<para>onHold:执行一次，检测短按还是长按的关键事件</para>
///<para>onDblclick:执行一次，短时间内第二次点击时生效</para>
///<para>onTwoPoint:执行一次，两指触控（或按住alt键）时生效</para>
///</summary>
public class Gesture : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
	private const float holdTime = 0.4f;
	private const float dblclickTime = 0.2f;
	private string _lastEvent;

	//手势事件委托
	public delegate void GestureEvent();
	public GestureEvent onDown;
	public GestureEvent onUp;
	public GestureEvent onClick;
	public GestureEvent onHold;
	private float holdBeginTime;
	private bool isHold;
	public GestureEvent onDblclick;
	private int clickCount;
	public GestureEvent onTwoPoint;

	public string lastEvent {
		get {
			return _lastEvent;
		}
	}

	void Start () {
		_lastEvent = "none";
	}

	//按下手指，开始计时
	public void OnPointerDown(PointerEventData pointer) {
		isHold = false;
		if (onDown != null) {
			_lastEvent = "onDown";
			onDown();
		}
		if (onHold != null) {
			holdBeginTime = Time.realtimeSinceStartup;
			StartCoroutine(CheckHoldTime(holdBeginTime));
		}
		if (onTwoPoint != null) {
			// Checked at press time, so the event fires when a second finger lands while the first
			// is still down, or on any press with left Alt held.
			if (Input.GetKey(KeyCode.LeftAlt) || Input.touchCount == 2) {
				_lastEvent = "onTwoPoint";
				onTwoPoint();
			}
		}
	}

	//抬起手指，停止计时（将手指按下的event time置为0）
	public void OnPointerUp(PointerEventData pointer) {
		holdBeginTime = 0.0f;
		if (onUp != null) {
			_lastEvent = "onUp";
			onUp();
		}
	}

	//点击事件，长按后的点击将被忽略
	public void OnPointerClick(PointerEventData pointer) {
		if (isHold) {
			isHold = false;
			return;
		}
		if (CheckMultiPoints()) return;
		if (onClick != null) {
			_lastEvent = "onClick";
			onClick();
		}
		clickCount++;
		if (onDblclick != null) {
			StartCoroutine(WaitDblclickTime());
			if (clickCount == 2) {
				_lastEvent = "onDblclick";
				onDblclick();
			}
		}
	}

	//检查是否多点触控或alt键被按下
	private bool CheckMultiPoints() {
		return Input.GetKey(KeyCode.LeftAlt) || Input.touchCount > 1;
	}

	//开始计时到切换短按和长按的阈值
	private IEnumerator CheckHoldTime(float prevHoldBeginTime) {
		// The hold counts only if the stamp still matches after the wait. A release sets it to 0
		// and a newer press restamps it, and either one makes this coroutine do nothing.
		yield return new WaitForSeconds(holdTime);
		//前后两次长按的beginTime相等（中间没有抬起手指）
		if (prevHoldBeginTime == holdBeginTime) {
			if (CheckMultiPoints()) yield break;
			_lastEvent = "onHold";
			isHold = true;
			onHold();
		}
	}

	//重置计数器，下一次重新判断双击或者单击
	private IEnumerator WaitDblclickTime() {
		yield return new WaitForSeconds(dblclickTime);
		clickCount--;
	}
}
