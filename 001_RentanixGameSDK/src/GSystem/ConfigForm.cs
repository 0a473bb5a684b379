/*
 * Builds a key-binding dialog from the shared GSDKConfig: a grid of labels with type radio buttons
 * across the top and action radio buttons down the side, plus one check box per described option.
 * A 20 ms timer polls the DirectInput device, and each pressed key is bound to the cell where the
 * checked type and checked action meet. The selection then moves to the next action. Start and
 * Save write the bindings and check-box states back into the same GSDKConfig, and their
 * DialogResult (Yes or No) tells the caller which was pressed. Cancel writes nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Rentanix.GameSDK.DirectInput;
using Rentanix.GameSDK.GSystem.Settings;
using System.Drawing;

namespace Rentanix.GameSDK.GSystem
{
	/// <summary>
	/// GSDK.INIの設定を行うためのフォームです。
	/// </summary>
	public class ConfigForm : Form
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Polls input while the form is open; it is started at the end of CreateKeyConfigLayer and
		/// disposed in OnClosed.
		/// </summary>
		private Timer timer = new Timer();
		private Panel panelActions = new Panel();
		private Panel panelTypes = new Panel();
		private Panel panelLabels = new Panel();
		/// <summary>
		/// Parked off-screen so it can hold keyboard focus in place of the radio buttons.
		/// </summary>
		private Button buttonDummy = new Button();
		private GroupBox groupBoxKeyConfig;
		private GroupBox groupBoxGameConfig;
		private FlowLayoutPanel panelCommands;
		private Button buttonStartGame;
		private Button buttonSaveSettings;
		private Button buttonCancel;
		private Button buttonAsDefault;
		/// <summary>
		/// Size of one grid cell; a type column is BoxWidth wide and an action row is BoxHeight
		/// tall.
		/// </summary>
		private int BoxWidth = 84;
		private int BoxHeight = 18;

		// Instance: 作業する設定構造体
		private GSDKConfig CFG;
		// Instance: 入力デバイス
		private DIDevice directInput;
		// Instance: ラジオボタン
		private RadioButton[] radioActions;
		private RadioButton[] radioTypes;
		// Instance: ラベル
		private Label[,] labelTable;
		/// <summary>
		/// Indexed [type, action] like labelTable. It holds either a full loaded entry or a raw key
		/// code from the device, and 0 means the cell is unbound.
		/// </summary>
		private int[,] valueTable;

		//******************************************
		//*                 初期化・解放
		//******************************************
		#region 初期化＆解放

		/// <summary>
		/// Constructor: 設定フォームを作成します。
		/// </summary>
		public ConfigForm(GSDKConfig gsdkConfig)
		{
			CFG = gsdkConfig;
			// The group boxes are created here, so this must run before the two layer builders.
			// The game layer goes after the key layer because it is placed below
			// groupBoxKeyConfig.Bottom, and panelCommands is placed after both.
			InitializeComponent();

			this.Text = CFG.GameTitle + " の 設定";

			CreateKeyConfigLayer();
			CreateGameConfigLayer();

			panelCommands.Height = buttonStartGame.Height + 4;
			panelCommands.Location = new Point(12, groupBoxGameConfig.Bottom + 12);
		}
		/// <summary>
		/// ウィンドウが読み込まれるタイミングです。ここでレイアウトを測定し、サイズ変更を行います。
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Sizes the window to its contents, adding a 12-pixel margin to the right of the key
			// group and below the buttons.
			this.ClientSize = new Size(groupBoxKeyConfig.Right + 12, panelCommands.Bottom + 12);

			if (System.Diagnostics.Debugger.IsAttached)
			{
				// Shown only under a debugger, because it exports the current bindings for pasting
				// into source.
				buttonAsDefault.Visible = true;
			}
		}
		private void CreateGameConfigLayer()
		{
			int DescriptionLine = 0;
			foreach (Option opt in CFG.Options)
			{
				if (opt.Description != null)
				{
					CheckBox cb = new CheckBox();
					cb.AutoSize = true;
					cb.Name = cb.Text = opt.Description;
					cb.Checked = opt.Value;
					cb.Location = new Point(12, 16 + 16 * DescriptionLine++);
					cb.Tag = opt;
					groupBoxGameConfig.Controls.Add(cb);
				}
			}
			groupBoxGameConfig.Location = new Point(12, groupBoxKeyConfig.Bottom + 12);
			// Each check box takes a 16-pixel row, so two described options give a height of 28 +
			// 2 * 16 = 60.
			groupBoxGameConfig.Size = new Size(groupBoxKeyConfig.Width, 28 + (DescriptionLine * 16));
		}
		private void CreateKeyConfigLayer()
		{
			// ------------------------
			//   inputシステムの初期化
			// -----------------------
			directInput = new DIDevice(this, 16, false);

			// ---------------------------
			// キーコンフィグ設定インスタンス
			// ---------------------------
			KeyConfig kc = CFG.KeyConfig;

			// ---------------------------
			// ラジオボタンの初期化
			// ---------------------------
			int TypeCount   = kc.Types.Length;
			// Types and actions sit in separate panels, and WinForms groups radio buttons by
			// container, so exactly one type and one action can be checked at a time.
			int ActionCount = kc.Actions.Length;

			radioTypes   = new RadioButton[TypeCount];
			radioActions = new RadioButton[ActionCount];

			// ---------------------------
			// ラベルの初期化
			// ---------------------------
			labelTable = new Label[TypeCount, ActionCount];

			// ----------------------------
			// 値の初期化
			// ----------------------------
			valueTable = new int[TypeCount, ActionCount];
			
			this.groupBoxKeyConfig.Controls.Add(this.buttonDummy);

			// ----------------------------
			// タイプのラジオボタン生成
			// ----------------------------
			bool isFirst;
			isFirst = true;
			RadioButton radio;
			for (int i = 0; i < TypeCount; i++)
			{
				// A null type is skipped but keeps its index, leaving a null in radioTypes and an
				// empty column in the grid; the later loops check for these nulls.
				if (kc.Types[i] == null) continue;
				radio = new RadioButton();
				radio.Text = kc.Types[i].Name;
				radio.Name = kc.Types[i].Name;
				radio.Location = new Point(i * BoxWidth, 0);
				radio.AutoSize = true;
				radio.UseVisualStyleBackColor = true;
				radio.Enter += new EventHandler(radioEnter);
				radio.CheckedChanged += new EventHandler(radioSelected);
				radio.TabStop = false;

				if(isFirst)
				{
					isFirst = false;
					radio.Checked = true;
				}

				radioTypes[i] = radio;
				this.panelTypes.Controls.Add(radio);
			}
			// ----------------------------
			// アクションのラジオボタン生成
			// ----------------------------
			isFirst = true;
			RadioButton radio2;
			for (int i = 0; i < ActionCount; i++)
			{
				if (kc.Actions[i] == null) continue;
				radio2 = new RadioButton();
				radio2.Text = kc.Actions[i].Name;
				radio2.Name = kc.Actions[i].Name;
				radio2.Location = new Point(0, i * BoxHeight);
				radio2.AutoSize = true;
				radio2.UseVisualStyleBackColor = true;
				radio2.Enter += new EventHandler(radioEnter);
				radio2.CheckedChanged += new EventHandler(radioSelected);
				radio2.TabStop = false;
				
				if (isFirst)
				{
					isFirst = false;
					radio2.Checked = true;
				}

				radioActions[i] = radio2;
				this.panelActions.Controls.Add(radio2);
			}
			// ------------------------
			// ラベルの生成
			// ------------------------
			isFirst = true;
			Label label;
			for (int a = 0; a < TypeCount; a++)
			{
				for (int b = 0; b < ActionCount; b++)
				{
					// Labels are created only where both the type and the action exist; other
					// cells stay null in labelTable.
					if (radioTypes[a] != null && radioActions[b] != null)
					{
						label = new Label();
						label.BorderStyle   = BorderStyle.Fixed3D;
						label.Location	    = new Point(a * BoxWidth, b * BoxHeight);
						label.Name		    = "labelKeyConf" + a.ToString("00") + "_" + b.ToString("00");
						label.Text		    = "None.";
						label.Size		    = new Size(BoxWidth - 3, BoxHeight - 2);
						label.Click        += new EventHandler(labelClicked);
						if (isFirst)
						{
							isFirst = false;
							label.BackColor = SystemColors.Highlight;
							label.ForeColor = SystemColors.HighlightText;
						}
						// The Tag records the cell's [type, action] so that labelClicked can find
						// the matching radio buttons.
						label.Tag			= new int[]{a,b};
						labelTable[a, b]	= label;
						this.panelLabels.Controls.Add(label);
					}
				}
			}
			
			// ----------------------
			// ラベルの表示
			// ----------------------
			foreach (int entry in kc.Entries)
			{
				// Entry layout: type in bits 28–31, action in bits 24–27, and the key code in the
				// low 16 bits. The 4-bit fields can only name indices 0 to 15.
				int type_num   = (entry >> 28) & 0xf;
				int action_num = (entry >> 24) & 0xf;
				int value      =  entry & 0xffff;

				try
				{
					// An index outside the table throws, and the empty catch skips that entry.
					if (labelTable[type_num, action_num] != null)
					{
						labelTable[type_num, action_num].Text = DIDefines.GetKeyName(value, true);
						valueTable[type_num, action_num]      = entry;
					}
				}
				catch
				{
				}
			}

			// -------------------------------
			// レイアウト調整
			// -------------------------------
			this.panelLabels.Location = new Point(92, 32);
			// With 3 types and 5 actions, the grid is 3 * 84 = 252 by 5 * 18 = 90 pixels, and the
			// group box becomes 356 by 134.
			this.panelLabels.Size = new Size(BoxWidth * radioTypes.Length, BoxHeight * radioActions.Length);
			this.groupBoxKeyConfig.Controls.Add(this.panelLabels);

			this.panelActions.Location = new Point(12, 32);
			this.panelActions.Size = new Size(80, BoxHeight * radioActions.Length);
			this.groupBoxKeyConfig.Controls.Add(this.panelActions);

			this.panelTypes.Location = new Point(92, 16);
			this.panelTypes.Size = new Size(BoxWidth * radioTypes.Length, 32);
			this.groupBoxKeyConfig.Controls.Add(this.panelTypes);

			this.groupBoxKeyConfig.Size = new Size(104 + BoxWidth*radioTypes.Length, 44 + BoxHeight*radioActions.Length);



			// -------------------------------
			// ダミーボタンにフォーカスを合わせ、お色気検閲
			// -------------------------------
			this.buttonDummy.Select();
			this.buttonDummy.Text = "いやん、えっち！";
			// Off-screen at -10000 the button can still take focus, so key presses do not reach
			// the radio buttons, where arrow keys would change the checked item.
			this.buttonDummy.Location = new Point(-10000, -10000);

			// -----------------------------------
			// タイマーの初期化
			// -----------------------------------
			timer.Interval = 20;
			timer.Tick += new EventHandler(timer_tick);
			timer.Enabled = true;
		}
		#endregion
		//******************************************
		//*            キーボード入力の受入(部分)
		//******************************************
		#region キーボード

		// ----------------------------
		// ラジオボタンにフォーカスが入った時
		// ----------------------------
		private void radioEnter(object sender, EventArgs e)
		{
			RadioButton radio = sender as RadioButton;
			// Sends focus straight back to the dummy button whenever a radio button is entered, by
			// click, by Select, or by keyboard.
			if (radio == null) return;

			// ----------------------------
			// ダミーボタンにフォーカスを合わす
			// ----------------------------
			this.buttonDummy.Select();
		}
		private void radioSelected(object sender, EventArgs e)
		{
			RadioButton radio = sender as RadioButton;
			if (radio == null) return;
			// CheckedChanged also fires on the button being unchecked; only the newly checked one
			// repaints the grid.
			if (!radio.Checked) return;

			// ----------------------------
			// ラベルの色変更
			// ----------------------------
			for (int t = 0; t < radioTypes.Length; t++)
			{
				for (int a = 0; a < radioActions.Length; a++)
				{
					if (radioActions[a] != null && radioTypes[t] != null && labelTable[t, a] != null)
					{
						// Only the cell where the checked type and checked action cross is
						// highlighted; every other cell returns to control colours.
						if (radioActions[a].Checked && radioTypes[t].Checked)
						{
							labelTable[t, a].BackColor = SystemColors.Highlight;
							labelTable[t, a].ForeColor = SystemColors.HighlightText;
						}
						else
						{
							labelTable[t, a].BackColor = SystemColors.Control;
							labelTable[t, a].ForeColor = SystemColors.ControlText;
						}
					}
				}
			}
		}
		private void labelClicked(object sender, EventArgs e)
		{
			Label label = sender as Label;
			if (label == null) return;
			int[] t_a = label.Tag as int[];
			if (t_a == null) return;

			// ----------------------------
			// ラジオボタンを操作
			// ----------------------------
			radioTypes[t_a[0]].Checked = true;
			radioActions[t_a[1]].Checked = true;
		}
		// ----------------------------
		// 選択ステータス戻り値
		// ----------------------------
		private int GetSelectedActionNumber()
		{
			// Returns the first checked non-null action index, or -1 if none is checked.
			for (int a = 0; a < this.radioActions.Length; a++)
			{
				if (radioActions[a] != null && radioActions[a].Checked)
				{
					return a;
				}
			}
			return -1;
		}
		private int GetSelectedTypeNumber()
		{
			for (int t = 0; t < this.radioTypes.Length; t++)
			{
				if (radioTypes[t] != null && radioTypes[t].Checked)
				{
					return t;
				}
			}
			return -1;
		}
		// ----------------------------
		// キーボードからの入力
		// ----------------------------
		private void timer_tick(object sender, EventArgs e)
		{
			directInput.Update();

			// Every key buffered since the last poll is handled in order, so several fast presses
			// fill successive actions.
			int[] key_inkey = directInput.CurrentStatus.InkeyBuffer.ToArray();
			for (int i = 0; i < key_inkey.Length; i++)
			{
				// ----------------------------
				// 入力された
				// ----------------------------
				int a = GetSelectedActionNumber();
				int t = GetSelectedTypeNumber();
				// With no checked cell the remaining keys of this poll are dropped.
				if (a == -1 || t == -1) return;

				string keyname = DIDefines.GetKeyName(key_inkey[i],false);
				labelTable[t, a].Text = keyname ;

				// ----------------------------
				// キーを保存
				// ----------------------------
				if (keyname == "え？")
				{
					// When the key name comes back as this string, the cell is cleared to 0 and
					// the selection stays put.
					valueTable[t, a] = 0;
				}
				else
				{
					valueTable[t, a] = key_inkey[i];

					do
					{
						// Advances to the next existing action and wraps around. With 3 actions
						// and a = 2, (2 + 1) % 3 gives 0.
						a = (a + 1) % radioActions.Length;
					} while (radioActions[a] == null);

					radioActions[a].Checked = true;
				}
			}
		}
		/// <summary>
		/// ウィンドウが閉じられたとき
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosed(EventArgs e)
		{
			// The timer is disposed first so that no further tick polls the device after it is
			// gone.
			timer.Dispose();
			directInput.Dispose();
			base.OnClosed(e);
		}
		#endregion

		#region (イベント)書き込み
		private void buttonStartGame_Click(object sender, EventArgs e)
		{
			// ----------------------
			// 入力設定を書き出し
			// ----------------------
			CFG.KeyConfig.Entries = this.GetKeyConfigInternal();

			// ----------------------
			// システム設定を書き出し
			// ----------------------
			foreach (Control c in groupBoxGameConfig.Controls)
			{
				CheckBox cb = c as CheckBox;
				if (cb == null) continue;
				Option opt = cb.Tag as Option;
				if (opt == null) continue;

				// Each check box's Tag holds its Option, so the checked state goes back to that
				// object.
				opt.Value = cb.Checked;
			}
		}
		private void buttonSaveSettings_Click(object sender, EventArgs e)
		{
			// ----------------------
			// 入力設定を書き出し
			// ----------------------
			CFG.KeyConfig.Entries = this.GetKeyConfigInternal();

			// ----------------------
			// システム設定を書き出し
			// ----------------------
			foreach (Control c in groupBoxGameConfig.Controls)
			{
				CheckBox cb = c as CheckBox;
				if (cb == null) continue;
				Option opt = cb.Tag as Option;
				if (opt == null) continue;

				opt.Value = cb.Checked;
			}
		}
		
		private void buttonAsDefault_Click(object sender, EventArgs e)
		{
			StringBuilder strb = new StringBuilder("new int[] { ");
			foreach (int g in this.GetKeyConfigInternal())
			{
				strb.Append(g + ", ");
			}
			strb.Append("}");

			// Produces a C# array initializer, for example "new int[] { 16777216, }", ready to
			// paste into source.
			Clipboard.SetText(strb.ToString());
			MessageBox.Show("この状態を表す配列をクリップボードにおいておいたので、" +
							"\nGSKParameter.KeyConfig.Entries にぺちょってお使いください。" +
							"\n\nコピーされた文字列:\n" + strb.ToString(),
							"このボタンは、Debugビルド時にしか表示されません。");
		}

		/// <summary>
		/// 内部で使う、いわゆる Entries が返ります。
		/// </summary>
		private int[] GetKeyConfigInternal()
		{
			List<int> entries = new List<int>();

			// ----------------------------
			// FOR文で回ります
			// ----------------------------
			KeyConfig kc = CFG.KeyConfig;
			for (int t = 0; t < kc.Types.Length; t++)
			{
				for (int a = 0; a < kc.Actions.Length; a++)
				{
					// Unbound cells (0) are left out, so the result holds one entry per bound
					// cell.
					if (valueTable[t, a] != 0)
					{
						// Packs the indices and the sum of the two offsets around the key value.
						// For t = 1, a = 2, offsets adding to 3 and key 0x1E, the entry is
						// 0x1203001E.
						entries.Add(
							(t << 28) |
							(a << 24) |
							((kc.Types[t].Offset + kc.Actions[a].Offset) << 16) |
							(valueTable[t, a])
						);
					}
				}
			}

			return entries.ToArray();
		}

		#endregion

		private void InitializeComponent()
		{
			this.groupBoxKeyConfig = new System.Windows.Forms.GroupBox();
			this.groupBoxGameConfig = new System.Windows.Forms.GroupBox();
			this.panelCommands = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonStartGame = new System.Windows.Forms.Button();
			this.buttonSaveSettings = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonAsDefault = new System.Windows.Forms.Button();
			this.panelCommands.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxKeyConfig
			// 
			this.groupBoxKeyConfig.Location = new System.Drawing.Point(12, 12);
			this.groupBoxKeyConfig.Name = "groupBoxKeyConfig";
			this.groupBoxKeyConfig.Size = new System.Drawing.Size(200, 100);
			this.groupBoxKeyConfig.TabIndex = 2;
			this.groupBoxKeyConfig.TabStop = false;
			this.groupBoxKeyConfig.Text = "キーボード / ゲームパッド設定";
			// 
			// groupBoxGameConfig
			// 
			this.groupBoxGameConfig.Location = new System.Drawing.Point(12, 118);
			this.groupBoxGameConfig.Name = "groupBoxGameConfig";
			this.groupBoxGameConfig.Size = new System.Drawing.Size(200, 100);
			this.groupBoxGameConfig.TabIndex = 1;
			this.groupBoxGameConfig.TabStop = false;
			this.groupBoxGameConfig.Text = "システム設定";
			// 
			// panelCommands
			// 
			this.panelCommands.AutoSize = true;
			this.panelCommands.Controls.Add(this.buttonStartGame);
			this.panelCommands.Controls.Add(this.buttonSaveSettings);
			this.panelCommands.Controls.Add(this.buttonCancel);
			this.panelCommands.Controls.Add(this.buttonAsDefault);
			this.panelCommands.Location = new System.Drawing.Point(12, 224);
			this.panelCommands.Name = "panelCommands";
			this.panelCommands.Size = new System.Drawing.Size(442, 44);
			this.panelCommands.TabIndex = 7;
			// 
			// buttonStartGame
			// 
			this.buttonStartGame.AutoSize = true;
			this.buttonStartGame.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonStartGame.Location = new System.Drawing.Point(3, 3);
			this.buttonStartGame.Name = "buttonStartGame";
			this.buttonStartGame.Size = new System.Drawing.Size(97, 23);
			this.buttonStartGame.TabIndex = 7;
			this.buttonStartGame.Text = "ゲームを起動する";
			this.buttonStartGame.UseVisualStyleBackColor = true;
			this.buttonStartGame.Click += new System.EventHandler(this.buttonStartGame_Click);
			// 
			// buttonSaveSettings
			// 
			this.buttonSaveSettings.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonSaveSettings.Location = new System.Drawing.Point(106, 3);
			this.buttonSaveSettings.Name = "buttonSaveSettings";
			this.buttonSaveSettings.Size = new System.Drawing.Size(75, 23);
			this.buttonSaveSettings.TabIndex = 8;
			this.buttonSaveSettings.Text = "設定を保存";
			this.buttonSaveSettings.UseVisualStyleBackColor = true;
			this.buttonSaveSettings.Click += new System.EventHandler(this.buttonSaveSettings_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(187, 3);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonAsDefault
			// 
			this.buttonAsDefault.Location = new System.Drawing.Point(268, 3);
			this.buttonAsDefault.Name = "buttonAsDefault";
			this.buttonAsDefault.Size = new System.Drawing.Size(75, 23);
			this.buttonAsDefault.TabIndex = 10;
			this.buttonAsDefault.Text = "AsDefault";
			this.buttonAsDefault.UseVisualStyleBackColor = true;
			this.buttonAsDefault.Visible = false;
			this.buttonAsDefault.Click += new System.EventHandler(this.buttonAsDefault_Click);
			// 
			// SettingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(428, 396);
			this.Controls.Add(this.panelCommands);
			this.Controls.Add(this.groupBoxKeyConfig);
			this.Controls.Add(this.groupBoxGameConfig);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "SettingForm";
			this.Text = "設定";
			this.panelCommands.ResumeLayout(false);
			this.panelCommands.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
