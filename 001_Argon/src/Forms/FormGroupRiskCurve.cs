using System.Drawing;
using System.Windows.Forms;

namespace Argon.Forms
{
    /// <summary>
    /// Shows the societal risk chart as a larger image.
    /// </summary>
    public class FormGroupRiskCurve : Form
    {
        public FormGroupRiskCurve(Image chartImage, string title)
        {
            InitializeComponent();
            pictureBoxChart.Image = chartImage;
            Text = title;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            pictureBoxChart = new PictureBox();
            SuspendLayout();
            // 
            // pictureBoxChart
            // 
            pictureBoxChart.Dock = DockStyle.Fill;
            pictureBoxChart.Name = "pictureBoxChart";
            pictureBoxChart.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // FormGroupRiskCurve
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 600);
            Controls.Add(pictureBoxChart);
            Name = "FormGroupRiskCurve";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
        #endregion

        #region Form Controls
        private PictureBox pictureBoxChart;
        #endregion
    }
}
