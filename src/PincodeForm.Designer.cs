namespace sps_signer
{
	partial class PincodeForm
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
			label1 = new System.Windows.Forms.Label();
			tokenLabel = new System.Windows.Forms.Label();
			pincodeTextBox = new System.Windows.Forms.TextBox();
			button1 = new System.Windows.Forms.Button();
			button2 = new System.Windows.Forms.Button();
			SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 12);
			label1.Name = "label1";
			label1.Text = "Введите PIN-код ключевого контейнера для токена";
			// 
			// tokenLabel
			// 
			tokenLabel.AutoSize = true;
			tokenLabel.Location = new System.Drawing.Point(12, 34);
			tokenLabel.Name = "tokenLabel";
			// 
			// pincodeTextBox
			// 
			pincodeTextBox.Location = new System.Drawing.Point(12, 60);
			pincodeTextBox.Name = "pincodeTextBox";
			pincodeTextBox.Size = new System.Drawing.Size(316, 20);
			pincodeTextBox.TabIndex = 0;
			pincodeTextBox.UseSystemPasswordChar = true;
			// 
			// button1
			// 
			button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			button1.Location = new System.Drawing.Point(172, 96);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(75, 23);
			button1.TabIndex = 1;
			button1.Text = "OK";
			button1.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			button2.Location = new System.Drawing.Point(253, 96);
			button2.Name = "button2";
			button2.Size = new System.Drawing.Size(75, 23);
			button2.TabIndex = 2;
			button2.Text = "Отмена";
			button2.UseVisualStyleBackColor = true;
			// 
			// PincodeForm
			// 
			AcceptButton = button1;
			CancelButton = button2;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(340, 131);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(pincodeTextBox);
			Controls.Add(tokenLabel);
			Controls.Add(label1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PincodeForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "PIN-код";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label tokenLabel;
		private System.Windows.Forms.TextBox pincodeTextBox;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
	}
}
