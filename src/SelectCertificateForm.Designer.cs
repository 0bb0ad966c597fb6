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
			button1 = new System.Windows.Forms.Button();
			button2 = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// flowCertLayoutPanel
			// 
			flowCertLayoutPanel.Location = new System.Drawing.Point(12, 12);
			flowCertLayoutPanel.Name = "flowCertLayoutPanel";
			flowCertLayoutPanel.Size = new System.Drawing.Size(505, 481);
			flowCertLayoutPanel.TabIndex = 0;
			// 
			// button1
			// 
			button1.Location = new System.Drawing.Point(315, 511);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(75, 23);
			button1.TabIndex = 1;
			button1.Text = "Выбор";
			button1.UseVisualStyleBackColor = true;
			button1.Click += OnChoose;
			// 
			// button2
			// 
			button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			button2.Location = new System.Drawing.Point(442, 511);
			button2.Name = "button2";
			button2.Size = new System.Drawing.Size(75, 23);
			button2.TabIndex = 2;
			button2.Text = "Отмена";
			button2.UseVisualStyleBackColor = true;
			// 
			// SelectCertificateForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(529, 546);
			Controls.Add(button2);
			Controls.Add(button1);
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
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
	}
}
