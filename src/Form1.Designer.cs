namespace GestGare_Cruscotto
{
	public partial class Form1 : global::System.Windows.Forms.Form
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new global::System.ComponentModel.Container();
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(GestGare_Cruscotto.Form1));
			this.pictureBox1 = new global::System.Windows.Forms.PictureBox();
			this.risultati = new global::System.Windows.Forms.ListView();
			this.columnHeader1 = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new global::System.Windows.Forms.ColumnHeader();
			this.timer2 = new global::System.Windows.Forms.Timer(this.components);
			this.timer3 = new global::System.Windows.Forms.Timer(this.components);
			((global::System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
			base.SuspendLayout();
			this.pictureBox1.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox1.Image = global::GestGare_Cruscotto.Properties.Resources.LogoGestGare;
			this.pictureBox1.Location = new global::System.Drawing.Point(12, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new global::System.Drawing.Size(292, 208);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.risultati.Columns.AddRange(new global::System.Windows.Forms.ColumnHeader[]
			{
				this.columnHeader1,
				this.columnHeader2,
				this.columnHeader3
			});
			this.risultati.HideSelection = false;
			this.risultati.Location = new global::System.Drawing.Point(310, 12);
			this.risultati.Name = "risultati";
			this.risultati.Size = new global::System.Drawing.Size(641, 208);
			this.risultati.TabIndex = 1;
			this.risultati.UseCompatibleStateImageBehavior = false;
			this.risultati.View = global::System.Windows.Forms.View.Details;
			this.columnHeader1.Text = "Data Operazione";
			this.columnHeader1.Width = 101;
			this.columnHeader2.Text = "Descrizione";
			this.columnHeader2.Width = 418;
			this.columnHeader3.Text = "Esito";
			this.columnHeader3.Width = 114;
			this.timer2.Enabled = true;
			this.timer2.Interval = 2000;
			this.timer2.Tick += new global::System.EventHandler(this.timer2_Tick);
			this.timer3.Interval = 5000;
			this.timer3.Tick += new global::System.EventHandler(this.timer3_Tick);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new global::System.Drawing.Size(963, 238);
			base.Controls.Add(this.risultati);
			base.Controls.Add(this.pictureBox1);
			base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
			base.Icon = (global::System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "Form1";
			base.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
			base.Load += new global::System.EventHandler(this.Form1_Load);
			((global::System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
			base.ResumeLayout(false);
		}

		private global::System.ComponentModel.IContainer components;

		private global::System.Windows.Forms.PictureBox pictureBox1;

		private global::System.Windows.Forms.ListView risultati;

		private global::System.Windows.Forms.ColumnHeader columnHeader1;

		private global::System.Windows.Forms.ColumnHeader columnHeader2;

		private global::System.Windows.Forms.ColumnHeader columnHeader3;

		private global::System.Windows.Forms.Timer timer2;

		private global::System.Windows.Forms.Timer timer3;
	}
}
