/*
 * Composite Windows Forms control that stacks a background picture, a smaller picture and a text
 * label, all centred vertically. The constructor stores the images, text and height and builds the
 * child controls. Then init sizes the control once and lays out each child, while the property
 * setters re-run only the layout steps for the children they affect. The top picture always sits
 * at x = 5 and the label at x = 10 plus the top picture's width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gui.Controls
{
    public class MultiPictureLabel : UserControl
    {
        #region Variables.

        protected const int DEFAULT_GAP = 5;
        protected System.Drawing.Bitmap _bottomImage;
        protected System.Drawing.Bitmap _topImage;
        protected string _text;
        protected int _labelHeight;
        /// <summary>
        /// True when a bottom image is shown; it decides which height the top picture and the label
        /// are centred against.
        /// </summary>
        protected bool _bottomUsed;

        #endregion

        #region Constructor and dispose.

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._bottomPictureBox = new System.Windows.Forms.PictureBox();
            this._topPictureBox = new System.Windows.Forms.PictureBox();
            this._label = new TransparentLabel();
            ((System.ComponentModel.ISupportInitialize)(this._bottomPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._topPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _bottomPictureBox
            // 
            this._bottomPictureBox.Location = new System.Drawing.Point(105, 76);
            this._bottomPictureBox.Name = "_bottomPictureBox";
            this._bottomPictureBox.Size = new System.Drawing.Size(100, 50);
            this._bottomPictureBox.TabIndex = 0;
            this._bottomPictureBox.TabStop = false;
            // 
            // _topPictureBox
            // 
            this._topPictureBox.Location = new System.Drawing.Point(160, 95);
            this._topPictureBox.Name = "_topPictureBox";
            this._topPictureBox.Size = new System.Drawing.Size(100, 50);
            this._topPictureBox.TabIndex = 1;
            this._topPictureBox.TabStop = false;
            // 
            // _label
            // 
            this._label.AutoSize = true;
            this._label.Name = "_label";
            // 
            // MultiPictureLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._label);
            this.Controls.Add(this._topPictureBox);
            this.Controls.Add(this._bottomPictureBox);
            this.Name = "MultiPictureLabel";
            this.Size = new System.Drawing.Size(360, 183);
            ((System.ComponentModel.ISupportInitialize)(this._bottomPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._topPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox _bottomPictureBox;
        private System.Windows.Forms.PictureBox _topPictureBox;
        private TransparentLabel _label;

        #endregion

        #region Properties.

        /// <summary>
        /// A non-null image lays out all three children again against the new bottom image. Null
        /// turns the bottom image off and centres the top picture and the label on _labelHeight
        /// again. Neither path resizes the control.
        /// </summary>
        public System.Drawing.Bitmap BottomImage
        {
            set
            {
                if (value != null)
                {
                    this._bottomUsed = true;
                    this._bottomImage = value;
                    initBottomPictureBox();
                    initTopPictureBox();
                    initLabel();
                }
                else
                {
                    this._bottomUsed = false;                    
                    this._bottomPictureBox.Image = null;
                    initTopPictureBox();
                    initLabel();
                }
            }
        }

        /// <summary>
        /// A null value is ignored, and the previous image is kept.
        /// </summary>
        public System.Drawing.Bitmap TopImage
        {
            set
            {
                if (value != null)
                {
                    this._topImage = value;
                    initTopPictureBox();
                    initLabel();
                }
            }
        }

        /// <summary>
        /// Null or empty text is ignored, so the label can't be cleared through this property.
        /// </summary>
        public string LabelText
        {
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    this._text = value;
                    initLabel();
                }
            }
        }

        #endregion

        #region Constructors.

        /// <summary>
        /// topImage must not be null, because init reads its size in every case; bottomImage may be
        /// null.
        /// </summary>
        public MultiPictureLabel(int labelHeight, System.Drawing.Bitmap bottomImage, System.Drawing.Bitmap topImage, string text)
        {
            this._bottomImage = bottomImage;
            this._topImage = topImage;
            this._text = text;
            this._labelHeight = labelHeight;            
           
            if (this._bottomImage == null)
            {
                this._bottomUsed = false;
            }
            else
            {
                this._bottomUsed = true;
            }
            // InitializeComponent must run before init, which reads _label.Font and moves the
            // picture boxes that it creates.
            InitializeComponent();
            this.init();
        }

        #endregion

        #region Init.

        protected void init()
        {
            this.initControl();

            if (this._bottomUsed)
            {
                this.initBottomPictureBox();
            }

            this.initTopPictureBox();
            this.initLabel();
        }

        /// <summary>
        /// Without a bottom image, the width is the top image width plus the measured text width
        /// plus 25 pixels, e.g. 16 + 60 + 25 = 101. The height is always _labelHeight.
        /// </summary>
        protected void initControl()
        {
            if (this._bottomUsed)
            {
                this.Size = new Size(this._bottomImage.Width, this._labelHeight);
            }
            else
            {
                this.Size = new Size(this._topImage.Width +
                    TextRenderer.MeasureText(this._text, this._label.Font).Width + 25, this._labelHeight);
            }
        }

        protected void initBottomPictureBox()
        {
            this._bottomPictureBox.Size = new System.Drawing.Size(this._bottomImage.Width, this._bottomImage.Height);
            this._bottomPictureBox.Image = this._bottomImage;
            // Centres the image vertically in the control, e.g. a _labelHeight of 40 and an image
            // height of 30 give y = 5.
            this._bottomPictureBox.Location = new System.Drawing.Point(0,
                (this._labelHeight - this._bottomImage.Height) / 2);
        }

        protected void initTopPictureBox()
        {
            this._topPictureBox.Size = new System.Drawing.Size(this._topImage.Width, this._topImage.Height);
            this._topPictureBox.Image = this._topImage;
            // With a bottom image, the picture is centred on the bottom picture box rather than on
            // _labelHeight, e.g. a bottom box at y = 5 with a height of 30 and a top height of 16 give y = 12.
            if (this._bottomUsed)
            {
                this._topPictureBox.Location = new System.Drawing.Point(DEFAULT_GAP, this._bottomPictureBox.Top +
                    (this._bottomPictureBox.Height - this._topPictureBox.Height) / 2);
            }
            else
            {
                this._topPictureBox.Location = new System.Drawing.Point(5,
                    (this._labelHeight - this._topPictureBox.Height) / 2);
            }
            
        }

        protected void initLabel()
        {
            this._label.Text = this._text;
            if (this._bottomUsed)
            {               
                // The label's height comes from AutoSize, so its text is assigned first, before
                // this position is computed.
                this._label.Location = new System.Drawing.Point(10 + this._topPictureBox.Width, this._bottomPictureBox.Top +
                    (this._bottomPictureBox.Height - this._label.Height) / 2);
            }
            else
            {
                this._label.Location = new System.Drawing.Point(10 + this._topPictureBox.Width,
                    (this._labelHeight - this._label.Height) / 2);
            }            
        }

        #endregion
    }
}
