/*
 * Fills the help screen by creating title, body and sub-body Text prefabs under content, so the
 * order of calls in Start is the order on screen. The controls text changes its wording with the
 * click-to-flip setting: if clicking flips, holding marks, and the other way round. The
 * double-click sentence says force flip only when both click-to-flip and double-click-to-force are
 * on, and unmark otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HelpScene : EBehaviour {
	public Transform content;
	public Text titlePfb, bodyPfb, subBodyPfb;

	// Use this for initialization
	void Start () {
		prevScene = "MenuScene";
		SettingUtil settingUtil = SettingUtil.GetInstance();
		AddTitle("游戏说明");
		AddBody("『游戏分3+1个等级，对应如下：』");
		string setting = "『初级：09*09，10枚地雷』\n";
		setting += "『中级：16*16，40枚地雷』\n";
		setting += "『高级：16*30，99枚地雷』\n";
		setting += "『自由：玩家自定义长宽和地雷占比』";
		AddSubBody(setting);
		AddTitle("操作方法");
		// The same setting is read twice, so the flip and mark gestures in the text are always
		// opposite each other.
		string clickOrHold = settingUtil.GetClick2Flip() ? "单击" : "长按";
		string body = "『通过"+ clickOrHold +"可以翻转格子。揭开的数字表示以其为中心，周围八个方向的地雷数目。』\n";
		clickOrHold = settingUtil.GetClick2Flip() ? "长按" : "单击";
		body += "『通过"+ clickOrHold +"可以标记格子，或者通过两指触控：即先放下一根手指，再通过另一根手指来进行标记。被标记的格子将不能够被翻转。』\n";
		string forceOrUnmark = settingUtil.GetClick2Flip() && settingUtil.GetDblclick2Force() ? "强行翻转" : "取消标记";
		body += "『标记格子的方法同样可以用来取消标记。另外还可以通过双击来"+ forceOrUnmark +"。』\n";
		body += "『通过按住格子并向某个方向进行拖动，可以查看该方向剩余的格子。』";
		AddBody(body);
		AddTitle("功能图标");
		body = "『在游戏界面的右上角，是一个安卓机器人的功能图标。单击可以将前一个操作的格子移动到视图中心，而长按则可以迅速定位到一个未经操作的格子。』";
		AddBody(body);
		AddTitle("技巧提示");
		body = "『请善于使用标记方法。对于一个已被翻转的格子，若其显示的数字和周围被标记的格子数目相等，再次点击该格子将自动翻转其周围所有剩余的格子。这样可以节约很多时间。』";
		AddBody(body);
		AddTitle("反馈相关");
		body = "『欢迎各位提出建议和疑问，开发者都会逐一进行回答。可以在应用市场评论，或者通过菜单界面的建议反馈选项。期待与您的互动。』";
		AddBody(body);
	}

	//添加标题样式Text
	private void AddTitle(string text) {
		Text title = Instantiate(titlePfb);
		title.text = text;
		// Passing false keeps the prefab's local layout values instead of its world position under
		// the new parent.
		title.transform.SetParent(content, false);
	}

	//添加内容样式Text
	private void AddBody(string text) {
		Text body = Instantiate(bodyPfb);
		body.text = text;
		body.transform.SetParent(content, false);
	}

	//添加内容子样式Text
	private void AddSubBody(string text) {
		Text subBody = Instantiate(subBodyPfb);
		subBody.text = text;
		subBody.transform.SetParent(content, false);
	}
}
