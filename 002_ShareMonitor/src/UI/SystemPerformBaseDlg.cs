/*
 * Base form for the monitor dialogs that host a shared panel and appear and disappear without
 * visible flicker. The first ShowDialogFlickerFree call runs Show, and its OnLoad moves the form
 * to PfmDlgController.UnseenLocation, marks it loaded and starts a 10 ms timer. The timer's tick
 * then moves the form to m_bufferLocation and applies the opacity from Settings. Later calls skip
 * Show and only move the form back and restore its opacity, while HideDialogFlickerFree makes it
 * fully transparent and moves it off screen without hiding it. Full and thin mode differ in the
 * opacity used and in thin mode showing without activation.
 */
using System.Drawing;
using System.Windows.Forms;
using ShareMonitor.Data;
using ShareMonitor.Performance;

namespace ShareMonitor.UI
{
    /// <summary>
    /// システム・パフォーマンスモニタのダイアログの基本
    /// </summary>
    public class SystemPerformBaseDlg : Form
    {
        #region フィールド
        /// <summary>
        /// フルサイズ or シンプルサイズのフラグ(初期値はfalse)
        /// </summary>
        private readonly bool m_isFullMode;

        /// <summary>
        /// ダイアログ設定
        /// </summary>
        private PfmDlgSettings m_settings;

        /// <summary>
        /// ダイアログを表示済み(ダイアログの表示回数を調べることは出来ないので自前で管理)
        /// </summary>
        private bool m_isLoaded = false;

        /// <summary>
        /// 表示位置の一時記憶
        /// </summary>
        protected Point m_bufferLocation;

        /// <summary>
        /// 子画面の左上位置
        /// </summary>
        private Point m_panelLocation;

        /// <summary>
        /// 表示するパネル(システムモニタと通信データモニタのタブコントロールが格納されている)
        /// </summary>
        private Panel m_sharedPanel;

        /// <summary>
        /// 初回表示時にわずかに処理を遅らせて制御を確実に実行できるようにするためのタイマ
        /// </summary>
        private Timer m_delayFirstShowTimer = new Timer();

        /// <summary>
        /// 初回表示時に処理を遅らせるインターバル(ミリ秒)
        /// </summary>
        private static int DelayFirstShowInterval = 10;
        #endregion

        #region プロパティ
        /// <summary>
        /// ダイアログの詳細設定
        /// </summary>
        public virtual PfmDlgSettings Settings
        {
            get
            {
                return m_settings;
            }

            set
            {
                m_settings = value;
            }
        }

        /// <summary>
        /// 表示するパネル
        /// </summary>
        public Panel SharedPanel
        {
            get
            {
                return m_sharedPanel;
            }

            protected set
            {
                m_sharedPanel = value;
            }
        }

        /// <summary>
        /// パネルの表示位置
        /// </summary>
        public Point PanelLocation
        {
            get
            {
                return m_panelLocation;
            }

            protected set
            {
                m_panelLocation = value;
            }
        }

        /// <summary>
        /// 表示済みフラグ
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return m_isLoaded;
            }
        }
        #endregion

        #region Protected プロパティ
        /// <summary>
        /// フルサイズ or シンプルサイズのフラグ
        /// </summary>
        protected bool IsFullMode
        {
            get
            {
                return m_isFullMode;
            }
        }

        /// <summary>
        /// ダイアログをアクティブ化せずに表示するかどうかを示す値
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                //シンプルサイズモードの場合, アクティブ化せずに表示するように指定 
                return !m_isFullMode;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// シンプルモードのコンストラクタ
        /// </summary>
        public SystemPerformBaseDlg()
            : this(false)
        {
        }

        /// <summary>
        /// フルサイズ or シンプルサイズ指定可能のコンストラクタ
        /// </summary>
        /// <param name="isFullMode">フルサイズ指定(true)</param>
        public SystemPerformBaseDlg(bool isFullMode)
        {
            m_isFullMode = isFullMode;
            SetStyle(ControlStyles.DoubleBuffer
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint,
                true);
            // The timer is started only from OnLoad and its tick stops it, so it drives one
            // delayed placement after the first show.
            m_delayFirstShowTimer.Interval = DelayFirstShowInterval;
            m_delayFirstShowTimer.Tick += new System.EventHandler(DelayFirstShowTimer_Tick);
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// フリッカなしでの表示
        /// </summary>
        public virtual void ShowDialogFlickerFree()
        {
            // Settings must be assigned before this call, since it is read here and again in
            // RestoreOpacity. Redraw is locked around both branches so the move and the opacity
            // change appear as one update.
            TopMost = Settings.TopMost;
            FreezeForm();
            if (false == IsLoaded)
            {
                //ダイアログを生成
                Show();
            }
            else
            {
                // The form was loaded earlier and only hidden by HideDialogFlickerFree, so
                // returning it to the stored position and opacity is enough.
                Location = m_bufferLocation;
                RestoreOpacity();
            }
            UnFreezeForm();
        }

        /// <summary>
        /// フリッカなしでの表示
        /// </summary>
        /// <param name="newLocation">表示位置</param>
        public void ShowDialogFlickerFree(Point newLocation)
        {
            // 表示位置の指定
            m_bufferLocation = newLocation;
            ShowDialogFlickerFree();
        }

        /// <summary>
        /// 透明な状態でダイアログを画面外に隠ぺいする
        /// </summary> 
        public void HideDialogFlickerFree()
        {
            Opacity = 0.0;
            // The form stays visible and IsLoaded stays true, so the next ShowDialogFlickerFree
            // takes the branch that only moves it back.
            Location = PfmDlgController.UnseenLocation;
        }

        /// <summary>
        /// 表示するパネルがまだ追加されていなければダイアログに追加する
        /// </summary>
        public void PrepareShow()
        {
            // Without a panel there is nothing to add. The Contains check keeps repeated calls
            // from adding the panel again. Adding it here also takes it out of any other form that
            // held it, since a control has only one parent.
            if (null == SharedPanel)
                return;
            if (false == Controls.Contains(SharedPanel))
            {
                SuspendLayout();
                // メインフォームにパネルを追加
                Controls.Add(SharedPanel);
                SharedPanel.Location = PanelLocation;
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// ロック開始をする API
        /// </summary>
        public void FreezeForm()
        {
            // Reading Handle creates the window handle if it does not exist yet. WM_SETREDRAW with
            // 0 stops the form from redrawing until UnFreezeForm sends 1; the empty COPYDATASTRUCT
            // only fills the ref argument.
            Win32API.LockWindowUpdate(Handle);

            Win32API.COPYDATASTRUCT temp = new Win32API.COPYDATASTRUCT();
            Win32API.SendMessage((int)Handle, Win32API.WM_SETREDRAW, 0, ref temp);
        }

        /// <summary>
        /// ロック終了を行う API
        /// </summary>
        public void UnFreezeForm()
        {
            Win32API.COPYDATASTRUCT temp = new Win32API.COPYDATASTRUCT();
            Win32API.SendMessage((int)Handle, Win32API.WM_SETREDRAW, 1, ref temp);

            // Passing a zero handle ends the window update lock, so each call must be paired with
            // a preceding FreezeForm.
            Win32API.LockWindowUpdate(System.IntPtr.Zero);
        }
        #endregion

        #region OnLoadをオーバーライド
        /// <summary>
        /// ダイアログ初回表示時に行う処理
        /// </summary>
        /// <param name="e">未使用の引数</param>
        protected override void OnLoad(System.EventArgs e)
        {
            // フルサイズの場合は現在の表示位置を記憶
            if (this.IsFullMode)
            {
                // In thin mode, m_bufferLocation is whatever ShowDialogFlickerFree(Point) stored,
                // or (0, 0) if nothing was stored. Full mode instead keeps the location the form
                // had before loading.
                this.m_bufferLocation = this.Location;
            }
            // ダイアログを画面外に移動(Opacity=0では初回OnPaintが止められない)
            this.Location = PfmDlgController.UnseenLocation;
            this.TransparencyKey = Color.LimeGreen;
            // Once this is set, any later ShowDialogFlickerFree call no longer calls Show.
            m_isLoaded = true;

            // 制御を確実に実行できるようにわずかに処理を遅らせる
            m_delayFirstShowTimer.Start();
            base.OnLoad(e);
        }

        /// <summary>
        /// 初回表示時に表示位置を調整する
        /// </summary>
        /// <param name="sender">遅延イベント</param>
        /// <param name="e">未使用の引数</param>
        private void DelayFirstShowTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes the tick run only once per load. Opacity is set to zero before
            // the move so the jump from the off-screen position to m_bufferLocation is not seen;
            // RestoreOpacity and Refresh then make the form appear there.
            m_delayFirstShowTimer.Stop();
            this.Opacity = 0.0;
            this.Location = m_bufferLocation;
            RestoreOpacity();
            Refresh();
        }
        #endregion

        #region Protected メソッド
        /// <summary>
        /// ダイアログの透明度を復元する
        /// </summary> 
        protected void RestoreOpacity()
        {
            // Full mode uses Settings.FullModeOpacity and thin mode uses Settings.ThinModeOpacity,
            // so Settings must be assigned first.
            if (this.IsFullMode)
            {
                Opacity = Settings.FullModeOpacity;
            }
            else
            {
                Opacity = Settings.ThinModeOpacity;
            }
        }
        #endregion
    }
}
