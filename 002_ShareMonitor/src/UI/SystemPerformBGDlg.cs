namespace ShareMonitor.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Accessibility;
    using ShareMonitor.Data;

    /// <summary>
    /// Aero Peekに対応するダイアログの背景
    /// </summary>
    public class SystemPerformBGDlg : SystemPerformBaseDlg, IMessageFilter
    {
        #region フィールド
        /// <summary>
        /// パネルの既定の表示位置
        /// </summary>
        private static readonly Point PanelDefaultLocation = new Point(0, 0);

        /// <summary>
        /// マウス左ボタンを離したときのメッセージ
        /// </summary>
        private const int WM_LBUTTONUP = 0x0202;
        #endregion

        #region イベント
        /// <summary>
        /// ダイアログ背景特別アクティベート時に発生するイベント
        /// </summary>
        public event System.EventHandler SpecialActivated;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ダイアログ背景のコンストラクタ
        /// </summary>
        /// <param name="panel">表示するパネル</param>
        /// <param name="settings">ダイアログの詳細設定</param>
        public SystemPerformBGDlg(Panel panel, PfmDlgSettings settings)
            : base(false)
        {
            // base(false) selects thin mode: the dialog is shown without activation and uses
            // ThinModeOpacity.
            InitializeComponent();
            this.SharedPanel = panel;
            // The panel sits at the top-left and the form is sized to it, so the panel covers the
            // whole borderless form. The panel must not be null.
            PanelLocation = PanelDefaultLocation;
            this.Size = panel.Size;
            TopMost = settings.TopMost;
        }
        #endregion

        #region メッセージ フィルタを追加して任意のメッセージを監視する実装
        /// <summary>
        /// メッセージ フィルタを追加して任意のメッセージを監視する実装
        /// </summary>
        /// <param name="m">メッセージ</param>
        /// <returns>常にfalse(メッセージは他へも渡される)</returns>
        public bool PreFilterMessage(ref Message m)
        {
            //! マウス左ボタンのアップを監視: システムモニタ(Aero Peek)をアクティベートするため。
            if (m.Msg == WM_LBUTTONUP)
            {
                // The filter sees every left-button release in this thread's message loop, not
                // only those on this dialog. The position is read from Control.MousePosition at
                // filter time.
                object hitObj = ExtHitTest(AccessibilityObject, Control.MousePosition);
                if (null != hitObj)
                {
                    OnSpecialActivated(new EventArgs());
                }
            }
            // Always false, so the click still reaches its target control.
            return false;
        }

        /// <summary>
        /// 座標累積位置からすべての子コンポーネントを検索する。
        /// </summary>
        /// <param name="host">テスト対象のコンポーネント</param>
        /// <param name="pnt">累積する座標</param>
        /// <returns>座標位置にあるAccessibleObject。見つからなかった場合null</returns>
        private IAccessible ExtHitTest(AccessibleObject host, Point pnt)
        {
            // Depth-first: the first child subtree that returns a match wins. A node with children
            // is returned once all of them fail if the point lies within it, so only a childless
            // node reaches the bounds test and accHitTest.
            int count = host.GetChildCount();
            for (int i = 0; i < count; ++i)
            {
                IAccessible ia = host.GetChild(i);
                if (null == ia) continue;

                AccessibleObject ao = ia as AccessibleObject;
                // Only managed AccessibleObject children are searched further; other IAccessible
                // implementations are skipped.
                if (null == ao) continue;

                IAccessible result = ExtHitTest(ao, pnt);
                if (null != result)
                {
                    return result;
                }
            }
            if (0 < count)
            {
                return host.Bounds.Contains(pnt) ? host : null;
            }
            // Bounds is this dialog's rectangle, not the host's.
            if (Bounds.Contains(pnt))
            {
                return host;
            }

            // Any accHitTest error is treated as no hit.
            try
            {
                return ((IAccessible)host).accHitTest(pnt.X, pnt.Y) as IAccessible;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// ダイアログ背景の表示/非表示変化時の処理
        /// </summary>
        /// <param name="e">未使用の引数</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // The filter is registered only while the dialog is visible, so a hidden background
            // does not react to clicks.
            if (Visible)
                Application.AddMessageFilter(this);
            else
                Application.RemoveMessageFilter(this);
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// ダイアログ背景を閉じる直前に行う処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // フィルタを削除して不要なメッセージを監視しないようにする
            Application.RemoveMessageFilter(this);
            // The application holds the filter object, and with it this form, until the filter is
            // removed.
            base.OnFormClosing(e);
        }

        /// <summary>
        /// ダイアログ背景特別アクティベートのイベントを発生させる
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected void OnSpecialActivated(EventArgs e)
        {
            // Handlers get a new EventArgs; the argument e is not forwarded.
            if (SpecialActivated != null)
                SpecialActivated(this, new System.EventArgs());
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// 展開可能なデザイナ サポート用のメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SystemPerformBGDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
