/*
 * Lists saved accounts in a grid as selectable rows and logs in with the chosen one. SetData loads
 * the array with a fresh all-false selection array, and the grid calls GetDataCount and
 * GetCellAtIndex. Each row's toggle reports through OnUserChanged, which tracks selectIndex. OK
 * passes the selected account, topped up from the local user, to gotoLogin, while Change hides the
 * panel and passes it to onClickChange.
 */
using System;
using Model;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSelectUser : UIView, ITableViewDataSource, ITableViewDelegate {
	public GridView gridView;
	public User[] userArray;
	public Button btn_change;
	public Button btn_ok;
	public ToggleGroup toggleGroup;

	private User[] dataArray;
	private bool[] isSelect;

	/// <summary>
	/// -1 means no selection. The selected property also returns null when the index falls outside
	/// dataArray.
	/// </summary>
	private int selectIndex = -1;
	public User selected {
		get {
			return dataArray != null && selectIndex >= 0 && selectIndex < dataArray.Length ? dataArray[selectIndex] : null;
		}
	}

	public Action<User> onClickChange;
	public Action<User> gotoLogin;

	protected override void Awake() {
		base.Awake();

		// Wired in Awake so the grid has its data source before the Reload in Start.
		gridView.SetDataSource(this).SetDelegate(this);
	}

	private bool isStart;
	protected override void Start() {
		base.Start();

		btn_change.onClick.AddListener(OnClickChange);
		btn_ok.onClick.AddListener(OnClickOK);

		SetData(userArray);
		isStart = true;
	}

	protected override void OnEnable() {
		base.OnEnable();

		// Start does the first load, so this skips the first enable and reloads userArray on later
		// ones.
		if (isStart) {
			SetData(userArray);
		}
	}

	private void Update() {
	}

	public int GetDataCount() {
		if (dataArray == null) {
			return 0;
		}

		return dataArray.Length;
	}

	public void GetCellAtIndex(BaseTableView tableView, BaseTableViewCell cell, int index) {
		UISelectUserItem userCell = (UISelectUserItem)cell;
		/// 保存点击Toggle时的Index；
		userCell.onValueChanged = OnUserChanged;
		userCell.SetModel(dataArray[index], isSelect[index], toggleGroup);
	}

	private void OnUserChanged(Toggle toggle, bool isOn) {
		// Treats toggle.id as the row index. Turning a row off sets selectIndex to -1.
		isSelect[toggle.id] = isOn;
		if (isOn) {
			/// 保存点击的Index
			selectIndex = toggle.id;
		}
		else {
			selectIndex = -1;
		}
	}

	public void SetData(User[] arr) {
		dataArray = arr;
		// arr must not be null, and every row starts unselected after each load.
		isSelect = new bool[arr.Length];

		gridView.Reload();
	}

	private void OnClickChange() {
		Hide();

		if (onClickChange != null) {
			// selected may be null here when no row is chosen.
			onClickChange(selected);
		}
	}

	private void OnClickOK() {
		if (selected == null) {
			PublicUIManager.instance.ShowAlert("提示", "请选择一个账户？", true, false);
		}
		else {
			Login(selected);
		}
	}

	/// <summary>
	/// Blank fields of the chosen account are filled from the locally saved user, which changes the
	/// object held in dataArray. For example, an empty nickname takes the local nickname.
	/// </summary>
	private void Login(User user) {
		User loginedUser = GameArchive.GetUser();

		if (string.IsNullOrEmpty(user.openVELLANIA)) {
			user.openVELLANIA = loginedUser.openVELLANIA;
		}

		if (string.IsNullOrEmpty(user.openQQ)) {
			user.openQQ = loginedUser.openQQ;
		}

		if (string.IsNullOrEmpty(user.openWeChat)) {
			user.openWeChat = loginedUser.openWeChat;
		}

		if (string.IsNullOrEmpty(user.nickname)) {
			user.nickname = loginedUser.nickname;
		}

		if (string.IsNullOrEmpty(user.avatarUrl)) {
			user.avatarUrl = loginedUser.avatarUrl;
		}

		// An account with no age has not finished sign-up: it takes the local age and sex.
		if (user.age <= 0) {
			user.age = loginedUser.age;
			user.sex = loginedUser.sex;
		}
		if (gotoLogin != null) {
			gotoLogin(user);
		}
	}
}
