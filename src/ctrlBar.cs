/*
 * Paints a horizontal bar on a UserControl base, with gradient colours that track the state of one
 * control-system variable. InitializeControl registers an observer for the variable's value and
 * validity. Its callbacks reach OnUpdate, are marshalled to the UI thread and processed by
 * DoOnUpdate, which chooses a colour pair from the low four bits of the value or of FixColor and
 * then invalidates. OnPaint draws through DrawBar, adding an optional border and up to four
 * vertical markers placed with SetBarPos. VariableName and AccessType must be set before
 * InitializeControl.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;
using SDKTYPELIBLib;
using CWGenericSDKModule;
using System.Drawing.Drawing2D;


namespace SELBERO.PF.BaseUi.UI.Controls
{
    /// <summary>
    /// Coloured state bar built on a UserControl. It follows one control-system variable, shows its
    /// state as a gradient and, with UseValidity set, turns grey while the value is invalid.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ctrlBar : System.Windows.Forms.UserControl,  IBaseVariableManager, IXPObserverCallback, IBaseVariable
    {
        #region Private Methods

        private System.ComponentModel.Container components = null;
        #endregion

        #region Implementations
        public ctrlBar() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Set true transparency
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Opaque suppresses WinForms background painting, so only DrawBar puts pixels on the
            // control.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.UserPaint, true);
            // Renders each paint off-screen first, so the repaint after every accepted update does
            // not flicker.
            SetStyle(ControlStyles.DoubleBuffer, true);
            BackColor = Color.Transparent;
            // Six outer/centre colour pairs, in the same order as the cases in DoOnUpdate: indexes
            // 0 to 4 hold the colours for low nibbles 0 to 4, and index 5 holds the red default.
            m_ColorValue = new Color[6];
            m_CenterColorValue = new Color[6];
            m_ColorValue[0] = System.Drawing.Color.FromArgb(220, 220, 220);
            m_CenterColorValue[0] = System.Drawing.Color.FromArgb(160, 160, 160);
            m_ColorValue[1] = System.Drawing.Color.FromArgb(230, 230, 0);
            m_CenterColorValue[1] = System.Drawing.Color.FromArgb(175, 175, 0);
            m_ColorValue[2] = System.Drawing.Color.FromArgb(0, 255, 0);
            m_CenterColorValue[2] = System.Drawing.Color.FromArgb(0, 175, 0);
            m_ColorValue[3] = System.Drawing.Color.FromArgb(80, 80, 255);
            m_CenterColorValue[3] = System.Drawing.Color.FromArgb(20, 20, 200);
            m_ColorValue[4] = System.Drawing.Color.FromArgb(255, 255, 255);
            m_CenterColorValue[4] = System.Drawing.Color.FromArgb(200, 200, 200);
            m_ColorValue[5] = System.Drawing.Color.FromArgb(255, 0, 0);
            m_CenterColorValue[5] = System.Drawing.Color.FromArgb(140, 0, 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Sets a SystemColors.Control background and a control name; the constructor replaces the
        /// background with Color.Transparent right after this call.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "CtrlLED1";

        }
        private Color[] m_ColorValue;
        private Color[] m_CenterColorValue;
        /// <summary>
        /// Outer and centre gradient colours used by DrawBar; DoOnUpdate replaces them, and these
        /// greys show until the first accepted update.
        /// </summary>
        private Color m_Color = Color.FromArgb(200, 200, 200);
        private Color m_CenterColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// Copies of the last colour pair that DoOnUpdate chose.
        /// </summary>
        private Color m_CurrentColor = Color.FromArgb(200, 200, 200);
        private Color m_CurrentCenterColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// True while the bar is grey, either because the selector's low nibble is 0 or because the
        /// value is invalid. Combined with m_GrayTransparent, it suppresses the fill.
        /// </summary>
        private bool m_ColorGray = true;
        private string m_SDKVariable = "";
        /// <summary>
        /// X positions of up to four vertical marker lines; an entry of 0 or below draws nothing.
        /// </summary>
        private int[] m_BarPos = new int[4];
        private IXPComponentManager m_ComponentManager = null;
        private IBaseDisplayManager m_DisplayManager = null;
        /// <summary>
        /// Last value received. Repeats of it cause no repaint, and validity-only updates reuse it
        /// to rebuild the selector.
        /// </summary>
        private int m_Value = 0;
        /// <summary>
        /// Id from SDKComponentObserverDesc, used both as the observer's key in the component
        /// manager and as the id given to that observer.
        /// </summary>
        private int m_SDKVariableId = 0;
        private enumSDKAccessType m_SDKAccessType = enumSDKAccessType.enSDKREGISTER_G_ACCESS;
        /// <summary>
        /// Starts true, so the value decides the colour until a VALID update reports otherwise.
        /// </summary>
        private bool m_Valid = true;
        private bool m_DrawBorder = true;
        private bool m_UseValidity = true;
        private bool m_GrayTransparent = false;
        /// <summary>
        /// When non-zero, replaces the value as the colour selector for every non-zero value; a
        /// value of 0 still selects grey.
        /// </summary>
        private int m_FixColor = 0;

        /// <summary>
        /// Paints the fill first, then the optional border, then the marker lines, so the border
        /// and markers stay on top of the gradient.
        /// </summary>
        private void DrawBar(Graphics graphic)
        {
            // Shrinking by one pixel keeps the right and bottom border edges inside the client
            // area; for example, an 80x16 control draws from (0,0) to (79,15).
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            // The fill is skipped only in the grey state with GrayTransparent set. The parent then
            // shows through, because DoOnUpdate invalidates it for that case.
            if ((!m_ColorGray) || (!m_GrayTransparent))
            {
                if (Enabled)
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(rect);
                    // Angle 0 gives a horizontal gradient that starts from m_CenterColor at the
                    // left and moves towards m_Color. SetSigmaBellShape changes the blend from a
                    // straight ramp to a bell curve.
                    LinearGradientBrush brush = new LinearGradientBrush(rect, m_CenterColor, m_Color, 0f);
                    brush.SetSigmaBellShape(1, 1f);
                    graphic.FillPath(brush, path);
                    brush.Dispose();
                    path.Dispose();
                }
                else
                {
                    // When disabled, the bar is filled with plain BackColor instead of the state
                    // colours.
                    Brush brush = new SolidBrush(BackColor);
                    graphic.FillRectangle(brush, rect);
                    brush.Dispose();
                }
            }
            Pen pen = new Pen(Color.Black);
            if (m_DrawBorder)
            {
                graphic.DrawRectangle(pen, rect);
            }
            // Every positive entry becomes a full-height black line at that x, drawn with the
            // border's pen.
            for (int i = 0; i < m_BarPos.Length; i++)
            {
                if (m_BarPos[i] > 0)
                {
                    graphic.DrawLine(pen, new PointF(m_BarPos[i], 0f), new PointF(m_BarPos[i], Height));
                }
            }
            pen.Dispose();
        }

        /// <summary>
        /// The extended style is added when the window is created, and it makes Windows paint the
        /// windows beneath this one first.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Add WS_EX_TRANSPARENT extended style
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000020;
                return cp;
            }
        }

        /// <summary>
        /// DrawBar runs before base.OnPaint, so Paint event handlers draw over the bar.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBar(e.Graphics);

            base.OnPaint(e);
        }
        #endregion

        #region IBaseVariableManager Members
        void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
        {
        }
        #pragma warning disable RECS0029
        /// <summary>
        /// Only the first call has an effect: it stores the managers and, if VariableName is set,
        /// registers one observer. Later calls keep the first managers. With an empty VariableName,
        /// nothing is registered, so no updates arrive.
        /// </summary>
        void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager)
        {
            if (m_ComponentManager == null)
            {
                m_ComponentManager = componentmanager;
                m_DisplayManager = displaymanager;
                if (m_SDKVariable != "")
                {
                    m_SDKVariableId = SDKComponentObserverDesc.GetNextId();

                    // The observer watches the VALUE and VALID attributes and reports both to this
                    // control's OnUpdate, which is why DoOnUpdate handles just those two.
                    componentmanager.AddComponent(Convert.ToString(m_SDKVariableId), new CWGenericSDKModule.CWSingleObserver(m_SDKAccessType, m_SDKVariable, this, m_SDKVariableId,
                        enumSDKStdAttributeObserver.enSTDSDK_A_VALUE, enumSDKStdAttributeObserver.enSTDSDK_A_VALID));
                }
            }
        }
#pragma warning restore RECS0029

        void IBaseVariableManager.Lock()
        {
        }

        void IBaseVariableManager.Unlock()
        {
        }
        #endregion

        /// <summary>
        /// Signature that BeginInvoke needs to queue DoOnUpdate on the UI thread.
        /// </summary>
        private delegate void DoOnUpdateDelegate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);

        /// <summary>
        /// Runs on the UI thread. Turns an update into a colour selector, maps its low four bits to
        /// a colour pair and invalidates. A VALUE update equal to the stored value is ignored,
        /// while every VALID update repaints.
        /// </summary>
        private void DoOnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            bool fInvalidate = false;
            int iValue = 0;

            switch (enObserver)
            {
                case enumSDKStdAttributeObserver.enSTDSDK_A_VALUE:
                    // Convert.ToInt32 throws when newValue cannot be converted, such as a
                    // non-numeric string.
                    if (m_Value != Convert.ToInt32(newValue))
                    {
                        m_Value = Convert.ToInt32(newValue);
                        // Example: with FixColor 2 and a value of 9, the selector is 2 (green);
                        // with a value of 0, it stays 0 (grey).
                        if ((m_FixColor != 0) && (m_Value != 0))
                        {
                            iValue = m_FixColor;
                        }
                        else
                        {
                            iValue = m_Value;
                        }
                        fInvalidate = true;
                    }
                    break;
                case enumSDKStdAttributeObserver.enSTDSDK_A_VALID:
                    // The cast requires a boxed bool and throws for any other type. The selector
                    // is rebuilt from the stored value because this update carries none.
                    m_Valid = (bool)newValue;
                    iValue = ((m_FixColor != 0) && (m_Value != 0)) ? m_FixColor : m_Value;
                    fInvalidate = true;
                    break;
            }
            if (fInvalidate)
            {
                // With UseValidity turned off, an invalid value is still coloured by its selector.
                if (m_Valid || !m_UseValidity)
                {
                    m_ColorGray = false;
                    // Only the low nibble is used. For example, 35 (0x23) gives 3 and shows blue,
                    // 32 gives 0 and shows grey, and every result from 5 to 15 uses the red
                    // default.
                    switch (iValue & 0xf)
                    {
                        case 0: // Gray / Unknown
                            m_Color = System.Drawing.Color.FromArgb(220, 220, 220);
                            m_CenterColor = System.Drawing.Color.FromArgb(160, 160, 160);
                            m_ColorGray = true;
                            break;
                        case 1: // Yellow
                            m_Color = System.Drawing.Color.FromArgb(230, 230, 0);
                            m_CenterColor = System.Drawing.Color.FromArgb(175, 175, 0);
                            break;
                        case 2: // Green
                            m_Color = System.Drawing.Color.FromArgb(0, 255, 0);
                            m_CenterColor = System.Drawing.Color.FromArgb(0, 175, 0);
                            break;
                        case 3: // Blue
                            m_Color = System.Drawing.Color.FromArgb(80, 80, 255);
                            m_CenterColor = System.Drawing.Color.FromArgb(20, 20, 200);
                            break;
                        case 4: //Weiss
                            m_Color = System.Drawing.Color.FromArgb(255, 255, 255);
                            m_CenterColor = System.Drawing.Color.FromArgb(200, 200, 200);
                            break;
                        default: // Rot / Error
                            m_Color = System.Drawing.Color.FromArgb(255, 0, 0);
                            m_CenterColor = System.Drawing.Color.FromArgb(140, 0, 0);
                            break;
                    }
                }
                else
                {
                    // gray = invalid
                    m_Color = System.Drawing.Color.FromArgb(200, 200, 200);
                    m_CenterColor = System.Drawing.Color.FromArgb(160, 160, 160);
                    m_ColorGray = true;
                }
                // DrawBar leaves the area unfilled in this state, so the parent and its children
                // are asked to repaint the bar's bounds, or old colours would stay visible.
                if ((m_ColorGray) && (m_GrayTransparent))
                {
                    if (Parent != null)
                    {
                        Parent.Invalidate(Bounds, true);
                    }
                }
                m_CurrentColor = m_Color;
                m_CurrentCenterColor = m_CenterColor;
                Invalidate();
            }
        }

        #pragma warning disable RECS0029
        /// <summary>
        /// May be called from a non-UI thread. BeginInvoke queues DoOnUpdate and returns without
        /// waiting, and updates that arrive after disposal are dropped.
        /// </summary>
        void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
        {
            if (!IsDisposed)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new DoOnUpdateDelegate(DoOnUpdate), iVariable, enObserver, newValue);
                }
                else
                {
                    DoOnUpdate(iVariable, enObserver, newValue);
                }
            }
        }
#pragma warning restore RECS0029

        #region IBaseVariable Members

        /// <summary>
        /// Always true; assigned values are discarded.
        /// </summary>
        [DefaultValue(true)]
        bool IBaseVariable.UseHandling
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        [DefaultValue(enumHandling.Combined)]
        enumHandling IBaseVariable.Handling      // Vorerst noch Dummy, für DIA
        {
            get
            {
                return enumHandling.Combined;
            }
            set
            {
            }
        }
        /// <summary>
        /// Handlers are discarded on add, so subscribing has no effect.
        /// </summary>
        event DelegateOnChanged IBaseVariable.OnChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// From here to SetValue, every member except VariableName, AccessType and UseValidity
        /// returns a constant and ignores assigned values.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowToBeWrittenState
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        [DefaultValue(enumWriteValueMode.WriteValueModeSingle)]
        public enumWriteValueMode WriteValueMode
        {
            get
            {
                return enumWriteValueMode.WriteValueModeSingle;
            }
            set
            {
            }
        }

        public bool ValidateVariable()
        {
            return false;
        }


        /// <summary>
        /// Only InitializeControl reads this, so it must be set before that call; changing it later
        /// registers nothing new.
        /// </summary>
        public string VariableName
        {
            get
            {
                return m_SDKVariable;
            }
            set
            {
                m_SDKVariable = value;
            }
        }

        public enumSDKAccessType AccessType
        {
            get
            {
                return m_SDKAccessType;
            }
            set
            {
                m_SDKAccessType = value;
            }
        }

        public enumSDKLabelUsage LabelUsage
        {
            get
            {
                return enumSDKLabelUsage.Label;
            }
            set
            {
            }
        }

        public bool AutoWrite
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public bool WriteValue()
        {
            return true;
        }

        /// <summary>
        /// When true, an invalid value turns the bar grey whatever its state. It is checked on each
        /// update, so a change shows at the next one.
        /// </summary>
        public bool UseValidity
        {
            get
            {
                return m_UseValidity;
            }
            set
            {
                m_UseValidity = value;
            }
        }

        // Interfaceimplementierungen
        public bool DiscardUnsavedChanges()
        {
            return false;
        }
        public bool GetValue(ref object value)
        {
            return false;
        }
        public bool SetValue(object value)
        {
            return false;
        }

        #endregion

        // --- Custom
        public void SetBarPos(int index, int value)
        {
            // Indexes outside 0 to 3 are ignored without error. A valid index stores the x
            // position and repaints, and 0 removes that marker.
            if ((index >= 0) && (index < m_BarPos.Length))
            {
                m_BarPos[index] = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Only DoOnUpdate reads this, so a change shows at the next value or validity update.
        /// </summary>
        [DefaultValue(0)]
        public int FixColor
        {
            get
            {
                return m_FixColor;
            }
            set
            {
                m_FixColor = value;
                
            }
        }
        /// <summary>
        /// Read by DrawBar and DoOnUpdate; setting it does not repaint by itself.
        /// </summary>
        [DefaultValue(false)]
        public bool GrayTransparent
        {
            get
            {
                return m_GrayTransparent;
            }
            set
            {
                m_GrayTransparent = value;
            }
        }

        /// <summary>
        /// Read on every paint; setting it does not trigger a repaint.
        /// </summary>
        [DefaultValue(true)]
        public bool DrawBorder
        {
            get
            {
                return m_DrawBorder;
            }
            set
            {
                m_DrawBorder = value;
            }
        }
    }
}
