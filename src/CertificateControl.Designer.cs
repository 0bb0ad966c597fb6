namespace sps_signer
{
	partial class CertificateControl
	{
		/// <summary>
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором компонентов

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			subjectLabel = new System.Windows.Forms.Label();
			issuerLabel = new System.Windows.Forms.Label();
			validLabel = new System.Windows.Forms.Label();
			propertyPictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)propertyPictureBox).BeginInit();
			SuspendLayout();
			// 
			// subjectLabel
			// 
			subjectLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			subjectLabel.AutoEllipsis = true;
			subjectLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			subjectLabel.Location = new System.Drawing.Point(4, 4);
			subjectLabel.Name = "subjectLabel";
			subjectLabel.Size = new System.Drawing.Size(446, 16);
			// 
			// issuerLabel
			// 
			issuerLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			issuerLabel.AutoEllipsis = true;
			issuerLabel.Location = new System.Drawing.Point(4, 22);
			issuerLabel.Name = "issuerLabel";
			issuerLabel.Size = new System.Drawing.Size(446, 16);
			// 
			// validLabel
			// 
			validLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			validLabel.Location = new System.Drawing.Point(4, 40);
			validLabel.Name = "validLabel";
			validLabel.Size = new System.Drawing.Size(446, 16);
			// 
			// propertyPictureBox
			// 
			propertyPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			propertyPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
			propertyPictureBox.Image = global::sps_signer.Properties.Resources.icon_certificate_property;
			propertyPictureBox.Location = new System.Drawing.Point(456, 4);
			propertyPictureBox.Name = "propertyPictureBox";
			propertyPictureBox.Size = new System.Drawing.Size(16, 16);
			propertyPictureBox.Click += OnPropertyClick;
			propertyPictureBox.MouseEnter += OnPropertyEnter;
			propertyPictureBox.MouseLeave += OnPropertyLeave;
			// 
			// CertificateControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			Controls.Add(propertyPictureBox);
			Controls.Add(validLabel);
			Controls.Add(issuerLabel);
			Controls.Add(subjectLabel);
			Name = "CertificateControl";
			Size = new System.Drawing.Size(476, 60);
			Click += OnSelect;
			((System.ComponentModel.ISupportInitialize)propertyPictureBox).EndInit();
			ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label subjectLabel;
		private System.Windows.Forms.Label issuerLabel;
		private System.Windows.Forms.Label validLabel;
		private System.Windows.Forms.PictureBox propertyPictureBox;
	}
}
