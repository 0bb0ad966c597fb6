namespace sps_signer
{
	partial class SelectCertificateForm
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

		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			flowCertLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			chooseButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// flowCertLayoutPanel
			// 
			flowCertLayoutPanel.Location = new System.Drawing.Point(12, 12);
			flowCertLayoutPanel.Name = "flowCertLayoutPanel";
			flowCertLayoutPanel.Size = new System.Drawing.Size(505, 481);
			flowCertLayoutPanel.TabIndex = 0;
			// 
			// chooseButton
			// 
			chooseButton.Location = new System.Drawing.Point(315, 511);
			chooseButton.Name = "chooseButton";
			chooseButton.Size = new System.Drawing.Size(75, 23);
			chooseButton.TabIndex = 1;
			chooseButton.Text = "Выбор";
			chooseButton.UseVisualStyleBackColor = true;
			chooseButton.Click += OnChoose;
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(442, 511);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 2;
			cancelButton.Text = "Отмена";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// SelectCertificateForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(529, 546);
			Controls.Add(cancelButton);
			Controls.Add(chooseButton);
			Controls.Add(flowCertLayoutPanel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SelectCertificateForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Выберите сертификат ЭП";
			ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.FlowLayoutPanel flowCertLayoutPanel;
		private System.Windows.Forms.Button chooseButton;
		private System.Windows.Forms.Button cancelButton;
	}
}
