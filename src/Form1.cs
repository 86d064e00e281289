/*
 * Runs a startup launcher. When the form's first timer fires, it compares each local program
 * file's last-write time with the modification time the FTP server reports for it, downloads any
 * newer copy and logs every step as a row in the results list. It then starts the main program
 * through a second timer. The launcher updates itself first, in two stages: it downloads a copy
 * into a temp folder and runs it, the copy overwrites the launcher and restarts it, and the
 * restarted launcher deletes the copy. After a main or live program download, a row is written to
 * a MySQL download table keyed by the society code from the local Access database.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace GestGare_Cruscotto
{
	public partial class Form1 : Form
	{
		public Form1()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Disabling timer2 before its first tick means no update check or launch starts while the
		/// main program is already running.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			if (Process.GetProcessesByName("GestGareMain").Length != 0)
			{
				this.timer2.Enabled = false;
				MessageBox.Show("GestGare è già aperto. La procedura verrà chiusa");
				Application.Exit();
			}
		}

		/// <summary>
		/// With shell execution, the "runas" verb asks Windows to start the launcher with elevated
		/// rights.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			Process process = new Process();
			process.StartInfo.FileName = "C:\\GestGare\\GestGare.exe";
			process.StartInfo.UseShellExecute = true;
			process.StartInfo.Verb = "runas";
			process.Start();
		}

		/// <summary>
		/// Adds one row per event: a day-month-year 24-hour timestamp, then the description and the
		/// outcome ("SUCCESS" or "ERROR"), filling the three list columns in order.
		/// </summary>
		private void aggiungilista(string descrizione, string esito)
		{
			ListViewItem listViewItem = new ListViewItem();
			listViewItem.Text = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
			listViewItem.SubItems.Add(descrizione);
			listViewItem.SubItems.Add(esito);
			this.risultati.Items.Add(listViewItem);
		}

		/// <summary>
		/// Follows the same check, download and record steps as controllaaggiornamenti, but for the
		/// live executable. Any exception, such as a failed connection or a missing remote file,
		/// becomes an ERROR row, so the startup sequence continues.
		/// </summary>
		private void controllaaggiornamentilive()
		{
			try
			{
				string percorsoLocale = "C:\\GestGare\\LiveGestGare2.exe";
				string server = Properties.Settings.Default.ServerFtp;
				string percorsoRemoto = "/GestGare/LiveGestGare2.exe";
				string indirizzo = "ftp://" + server + percorsoRemoto;
				FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(indirizzo);
				// MDTM asks only for the remote file's modification time, which GetResponse
				// exposes as LastModified without transferring the file.
				ftpWebRequest.Method = "MDTM";
				ftpWebRequest.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
				FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
				string percorsoFile = "c:\\GestGare\\LiveGestGare2.exe";
				// Example: local file written at 10:00, remote file modified at 11:00, so the
				// download runs. A missing local file reports a fixed earliest time, so it also
				// counts as outdated.
				if (File.GetLastWriteTime(percorsoFile) < ftpWebResponse.LastModified)
				{
					// Returning here keeps the old file; the check runs again on the next start.
					if (Process.GetProcessesByName("LiveGestGare2").Length != 0)
					{
						MessageBox.Show("Il Live è già aperto e non è possibile ultimare l'aggiornamento. Si consiglia di chiuderlo e di riavviare la procedura");
						ftpWebResponse.Dispose();
						return;
					}
					this.aggiungilista("Aggiornamento LIVE disponibile, attendere prego...", "SUCCESS");
					// The UI thread is blocked by network work, so DoEvents lets the list repaint
					// before the download.
					Application.DoEvents();
					ftpWebResponse.Dispose();
					ftpWebRequest.Abort();
					using (WebClient webClient = new WebClient())
					{
						webClient.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
						byte[] dati = webClient.DownloadData(indirizzo);
						using (FileStream fileStream = File.Create(percorsoLocale))
						{
							fileStream.Write(dati, 0, dati.Length);
							fileStream.Close();
						}
						// Stamping the file with the server's time makes the next comparison equal
						// instead of older, so the same version is not fetched again.
						File.SetLastWriteTime(percorsoLocale, ftpWebResponse.LastModified);
						this.aggiungilista("Aggiornamento LIVE completato.", "SUCCESS");
						Application.DoEvents();
						// Only the first row's Codice_Societa, trimmed, is used as the society
						// code for the download record.
						OleDbConnection oleDbConnection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=c:\\GestGare\\GestGare.mdb");
						DataSet dataSet = new DataSet();
						OleDbDataAdapter oleDbDataAdapter = new OleDbDataAdapter();
						OleDbCommand oleDbCommand = new OleDbCommand();
						string query = "select Codice_Societa from Impostazioni";
						oleDbCommand.Connection = oleDbConnection;
						oleDbCommand.CommandType = CommandType.Text;
						oleDbCommand.CommandText = query;
						oleDbDataAdapter.SelectCommand = oleDbCommand;
						oleDbDataAdapter.Fill(dataSet, "tabella");
						// With an empty Impostazioni table no record is written, but the update
						// still counts as complete.
						if (dataSet.Tables[0].Rows.Count > 0)
						{
							MySqlConnection mySqlConnection = new MySqlConnection(Properties.Settings.Default.ConnessioneMySql);
							mySqlConnection.Open();
							string dataOra = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
							// The version is read from the file just written, so the record shows
							// what was installed; a missing FileVersion is stored as an empty
							// string.
							FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo("c:\\GestGare\\LiveGestGare2.exe");
							query = "Insert into download values (@codice , 'LIVE', @data, @versione)";
							MySqlCommand mySqlCommand = new MySqlCommand(query, mySqlConnection);
							mySqlCommand.Parameters.AddWithValue("@codice", dataSet.Tables[0].Rows[0].ItemArray[0].ToString().Trim());
							mySqlCommand.Parameters.AddWithValue("@data", dataOra);
							mySqlCommand.Parameters.AddWithValue("@versione", versionInfo.FileVersion ?? string.Empty);
							mySqlCommand.ExecuteNonQuery();
							mySqlConnection.Close();
						}
						oleDbConnection.Close();
					}
				}
				else
				{
					ftpWebResponse.Dispose();
					this.aggiungilista("Non ci sono aggiornamenti disponibili per LIVE.", "SUCCESS");
					Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				this.aggiungilista(ex.Message, "ERROR");
				Application.DoEvents();
			}
		}

		/// <summary>
		/// The remote GestGare.exe is saved locally as GestGareMain.exe, the file timer3 later
		/// starts; the manual is fetched and opened too.
		/// </summary>
		private void controllaaggiornamenti()
		{
			try
			{
				string percorsoLocale = "C:\\GestGare\\GestGareMain.exe";
				string server = Properties.Settings.Default.ServerFtp;
				string percorsoRemoto = "/GestGare/GestGare.exe";
				string indirizzo = "ftp://" + server + percorsoRemoto;
				FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(indirizzo);
				ftpWebRequest.Method = "MDTM";
				ftpWebRequest.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
				FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
				string percorsoFile = "c:\\GestGare\\GestGareMain.exe";
				if (File.GetLastWriteTime(percorsoFile) < ftpWebResponse.LastModified)
				{
					this.aggiungilista("Aggiornamento GestGare disponibile, attendere prego...", "SUCCESS");
					Application.DoEvents();
					ftpWebResponse.Dispose();
					ftpWebRequest.Abort();
					using (WebClient webClient = new WebClient())
					{
						webClient.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
						byte[] dati = webClient.DownloadData(indirizzo);
						// Both downloads finish before anything is written, so a failed manual
						// download leaves the executable untouched.
						byte[] manuale = webClient.DownloadData("ftp://" + server + "/GestGare/GestGare-Manuale.pdf");
						using (FileStream fileStream = File.Create(percorsoLocale))
						{
							fileStream.Write(dati, 0, dati.Length);
							fileStream.Close();
						}
						File.SetLastWriteTime(percorsoLocale, ftpWebResponse.LastModified);
						using (FileStream fileStreamManuale = File.Create("C:\\GestGare\\GestGare-Manuale.pdf"))
						{
							fileStreamManuale.Write(manuale, 0, manuale.Length);
							fileStreamManuale.Close();
						}
						// Opens the manual in the program associated with PDF files.
						Process.Start("C:\\GestGare\\GestGare-Manuale.pdf");
						this.aggiungilista("Aggiornamento GestGare Completato", "SUCCESS");
						Application.DoEvents();
						OleDbConnection oleDbConnection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=c:\\GestGare\\GestGare.mdb");
						DataSet dataSet = new DataSet();
						OleDbDataAdapter oleDbDataAdapter = new OleDbDataAdapter();
						OleDbCommand oleDbCommand = new OleDbCommand();
						string query = "select Codice_Societa from Impostazioni";
						oleDbCommand.Connection = oleDbConnection;
						oleDbCommand.CommandType = CommandType.Text;
						oleDbCommand.CommandText = query;
						oleDbDataAdapter.SelectCommand = oleDbCommand;
						oleDbDataAdapter.Fill(dataSet, "tabella");
						if (dataSet.Tables[0].Rows.Count > 0)
						{
							MySqlConnection mySqlConnection = new MySqlConnection(Properties.Settings.Default.ConnessioneMySql);
							mySqlConnection.Open();
							string dataOra = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
							FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo("c:\\GestGare\\GestGareMain.exe");
							query = "Insert into download values (@codice , 'GestGare', @data, @versione)";
							MySqlCommand mySqlCommand = new MySqlCommand(query, mySqlConnection);
							mySqlCommand.Parameters.AddWithValue("@codice", dataSet.Tables[0].Rows[0].ItemArray[0].ToString().Trim());
							mySqlCommand.Parameters.AddWithValue("@data", dataOra);
							mySqlCommand.Parameters.AddWithValue("@versione", versionInfo.FileVersion ?? string.Empty);
							mySqlCommand.ExecuteNonQuery();
							mySqlConnection.Close();
						}
						oleDbConnection.Close();
					}
				}
				else
				{
					ftpWebResponse.Dispose();
					this.aggiungilista("Non ci sono aggiornamenti per il GestGare", "SUCCESS");
					Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				this.aggiungilista(ex.Message, "ERROR");
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Returns true only when a newer launcher was downloaded, started and Application.Exit
		/// called; returns false when nothing is newer or on any error.
		/// </summary>
		private bool controllaaggiornamenticruscotto()
		{
			try
			{
				string server = Properties.Settings.Default.ServerFtp;
				string percorsoRemoto = "/Cruscotto/GestGare.exe";
				string indirizzo = "ftp://" + server + percorsoRemoto;
				FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(indirizzo);
				ftpWebRequest.Method = "MDTM";
				ftpWebRequest.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
				FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse();
				// The temp folder is created before the comparison so the download target exists;
				// Windows paths ignore case, so both spellings name the same folder.
				if (!Directory.Exists("c:/gestgare/tempdwn"))
				{
					Directory.CreateDirectory("c:/GestGare/tempdwn");
				}
				string percorsoFile = "c:\\GestGare\\GestGare.exe";
				if (File.GetLastWriteTime(percorsoFile) < ftpWebResponse.LastModified)
				{
					this.aggiungilista("Aggiornamento Cruscotto disponibile, attendere prego...", "SUCCESS");
					Application.DoEvents();
					ftpWebResponse.Dispose();
					ftpWebRequest.Abort();
					using (WebClient webClient = new WebClient())
					{
						webClient.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
						byte[] dati = webClient.DownloadData(indirizzo);
						// The download goes to a temp file because the running launcher cannot
						// overwrite its own executable.
						using (FileStream fileStream = File.Create("c:/GestGare/tempdwn/GestGareTemp.exe"))
						{
							fileStream.Write(dati, 0, dati.Length);
							fileStream.Close();
						}
						File.SetLastWriteTime("c:/GestGare/tempdwn/GestGareTemp.exe", ftpWebResponse.LastModified);
						this.aggiungilista("Aggiornamento GestGare Completato", "SUCCESS");
						Process process = new Process();
						process.StartInfo.FileName = "c:/GestGare/tempdwn/GestGareTemp.exe";
						process.StartInfo.UseShellExecute = true;
						// The started copy detects its own name in timer2_Tick and completes the
						// swap.
						process.Start();
						Application.Exit();
						return true;
					}
				}
				else
				{
					ftpWebResponse.Dispose();
					this.aggiungilista("Non ci sono aggiornamenti per il Cruscotto", "SUCCESS");
					Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				this.aggiungilista(ex.Message, "ERROR");
				Application.DoEvents();
			}
			return false;
		}

		/// <summary>
		/// Disabling the timer first makes this run once. Order matters: self-update stages first,
		/// then the main program, then live, then the delayed launch.
		/// </summary>
		private void timer2_Tick(object sender, EventArgs e)
		{
			this.timer2.Enabled = false;
			// Second stage: running as the temp copy, it overwrites GestGare.exe, starts it and
			// exits.
			if (Path.GetFileName(Assembly.GetEntryAssembly().Location) == "GestGareTemp.exe")
			{
				File.Copy("C:/GestGare/tempdwn/GestGareTemp.exe", "C:/GestGare/GestGare.exe", true);
				Process process = new Process();
				process.StartInfo.FileName = "C:/GestGare/GestGare.exe";
				process.StartInfo.UseShellExecute = true;
				process.Start();
				Application.Exit();
				return;
			}
			// Third stage: the restarted launcher removes the leftover temp copy.
			if (Path.GetFileName(Assembly.GetEntryAssembly().Location) == "GestGare.exe" && File.Exists("c:/GestGare/tempdwn/GestGareTemp.exe"))
			{
				File.Delete("c:/Gestgare/tempdwn/GestGareTemp.exe");
			}
			// On true the application is already exiting, so the remaining updates and the launch
			// are skipped.
			if (this.controllaaggiornamenticruscotto())
			{
				return;
			}
			this.controllaaggiornamenti();
			this.controllaaggiornamentilive();
			this.aggiungilista("Avvio GESTGARE in corso, attendere prego...", "SUCCESS");
			Application.DoEvents();
			// The five-second interval leaves the log visible before the main program starts.
			this.timer3.Enabled = true;
		}

		/// <summary>
		/// Whether the start succeeds or fails, the launcher exits; on failure it shows an error
		/// message first.
		/// </summary>
		private void timer3_Tick(object sender, EventArgs e)
		{
			this.timer3.Enabled = false;
			try
			{
				Process process = new Process();
				process.StartInfo.FileName = "C:\\GestGare\\GestGareMain.exe";
				process.StartInfo.UseShellExecute = true;
				process.Start();
				Application.Exit();
			}
			catch (Exception)
			{
				MessageBox.Show("Errore apertura GestGare");
				Application.Exit();
			}
		}

		private System.Timers.Timer Timer = new System.Timers.Timer();

		private int Interval = 2000;

		private System.Timers.Timer Timer1 = new System.Timers.Timer();

		private int Interval1 = 5000;
	}
}
