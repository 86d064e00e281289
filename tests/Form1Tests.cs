/*
 * Exercises the update dashboard against a prepared C: folder and FTP tree, driving its private
 * timer handlers and check methods by reflection and reading back the rows it adds to its results
 * list. Each test first calls Prepara, which sets file times so the server copies are newer or
 * older than the local ones, then checks local write times, the avviati.txt log of started
 * programs, and for Live a row in the MySQL download table. Tests share files on disk, so each one
 * resets times and the log before building its form.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GestGare_Cruscotto;
using MySql.Data.MySqlClient;
using Xunit;
using Timer = System.Windows.Forms.Timer;

// Run by run.sh from work/test: the C: drive, the FTP folder (ftp/) and the FTP and MySQL stand-ins that it lays out and starts.
public class Form1Tests
{
	/// <summary>
	/// Local programs are dated 2020; Server (2025) makes every FTP file newer, while
	/// Locale.AddYears(-1), 2019, makes every FTP file older, so no update is due.
	/// </summary>
	private static readonly DateTime Locale = new DateTime(2020, 1, 1);
	private static readonly DateTime Server = new DateTime(2025, 6, 1, 12, 0, 0);
	/// <summary>
	/// The settings class is internal to the dashboard assembly, so its Default instance is reached
	/// by reflection; tests read and overwrite entries through the indexer.
	/// </summary>
	private static readonly ApplicationSettingsBase Impostazioni = (ApplicationSettingsBase)typeof(Form1).Assembly.GetType("GestGare_Cruscotto.Properties.Settings").GetProperty("Default").GetValue(null);

	// C: drive with programs of 2020, the files on the server of the given time; a Form1 as Program makes it
	private static Form1 Prepara(DateTime server)
	{
		foreach (string file in new[] { "GestGare.exe", "GestGareMain.exe", "LiveGestGare2.exe" })
		{
			File.SetLastWriteTime("C:/GestGare/" + file, Locale);
		}
		foreach (string file in Directory.GetFiles("ftp", "*", SearchOption.AllDirectories))
		{
			File.SetLastWriteTime(file, server);
		}
		// Cleared so that Avviato only sees programs started by the current test.
		File.Delete("avviati.txt");
		Form1 form = new Form1();
		Campo<Timer>(form, "timer2").Enabled = false; // the test calls the handlers itself
		return form;
	}

	private static T Campo<T>(Form1 form, string nome)
	{
		return (T)typeof(Form1).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	private static List<string> Esegui(Form1 form, string metodo)
	{
		MethodInfo method = typeof(Form1).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance);
		// Timer handlers take (sender, EventArgs) while the check methods take nothing, so the
		// argument array is chosen from the parameter count.
		method.Invoke(form, method.GetParameters().Length == 0 ? null : new object[] { null, EventArgs.Empty });
		// Only the second column of each row is compared, which holds the message text.
		return Campo<ListView>(form, "risultati").Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).ToList();
	}

	// the stand-in of GestGare and Live writes its path to avviati.txt when it is started
	private static bool Avviato(string percorso)
	{
		// Polls up to 100 times at 100 ms, so a start is awaited for about ten seconds before
		// failing.
		for (int i = 0; i < 100; i++)
		{
			if (File.Exists("avviati.txt") && File.ReadAllText("avviati.txt").Contains(percorso))
			{
				return true;
			}
			Thread.Sleep(100);
		}
		return false;
	}

	// the message waits for OK: behind it nothing is updated or started
	[Fact]
	public void GestGareGiaAperto_NonAggiornaENonAvvia()
	{
		Prepara(Server).Dispose();
		// /bin/sleep copied under that name runs as a process called GestGareMain for 60 seconds,
		// so the dashboard finds GestGare already open.
		File.Copy("/bin/sleep", "GestGareMain", true);
		using (Process aperto = Process.Start("./GestGareMain", "60"))
		using (Process cruscotto = Process.Start("mono", "C:/GestGare/GestGare.exe"))
		{
			// The dashboard must still be running after 8 s, blocked on its message, and must not
			// have started anything.
			bool finito = cruscotto.WaitForExit(8000);
			if (!finito)
			{
				cruscotto.Kill();
			}
			aperto.Kill();
			Assert.False(finito);
			Assert.False(File.Exists("avviati.txt"));
		}
	}

	// after starting the new Cruscotto, and as that copy, the sequence stops: the started program does it
	[Fact]
	public void AvvioConAggiornamentoCruscotto_SiFermaDopoAverAvviatoLaCopia()
	{
		using (Form1 form = Prepara(Server))
		{
			Assert.Equal(new[] { "Aggiornamento Cruscotto disponibile, attendere prego...", "Aggiornamento GestGare Completato" }, Esegui(form, "timer2_Tick"));
			Assert.False(Campo<Timer>(form, "timer3").Enabled);
			// The local GestGareMain.exe keeps its 2020 time even though the second row reports
			// completion.
			Assert.Equal(Locale, File.GetLastWriteTime("C:/GestGare/GestGareMain.exe"));
			Assert.True(Avviato("tempdwn/GestGareTemp.exe"));
		}
		// Server files now older, so the run started from the copy finds no updates and goes on to
		// start GestGare.
		Prepara(Locale.AddYears(-1)).Dispose();
		File.Copy("C:/GestGare/GestGare.exe", "C:/GestGare/tempdwn/GestGareTemp.exe", true);
		using (Process copia = Process.Start("mono", "C:/GestGare/tempdwn/GestGareTemp.exe"))
		{
			bool finita = copia.WaitForExit(20000);
			Assert.True(Avviato("GestGareMain.exe")); // by C:/GestGare/GestGare.exe, which it started
			if (!finita)
			{
				copia.Kill();
			}
			Assert.True(finita);
		}
	}

	[Fact]
	public void AggiornamentoCruscotto_ScaricaEAvviaLaCopia()
	{
		using (Form1 form = Prepara(Server))
		{
			Esegui(form, "controllaaggiornamenticruscotto");
			// The downloaded copy carries the server's write time, showing it came from FTP.
			Assert.Equal(Server, File.GetLastWriteTime("C:/GestGare/tempdwn/GestGareTemp.exe"));
			Assert.True(Avviato("tempdwn/GestGareTemp.exe"));
		}
	}

	[Fact]
	public void AggiornamentoGestGare_ScaricaProgrammaEManuale()
	{
		using (Form1 form = Prepara(Server))
		{
			// Removed first so the byte comparison proves the manual was downloaded again.
			File.Delete("C:/GestGare/GestGare-Manuale.pdf");
			Esegui(form, "controllaaggiornamenti");
			Assert.Equal(Server, File.GetLastWriteTime("C:/GestGare/GestGareMain.exe"));
			Assert.Equal(File.ReadAllBytes("ftp/GestGare/GestGare-Manuale.pdf"), File.ReadAllBytes("C:/GestGare/GestGare-Manuale.pdf"));
		}
	}

	[Fact]
	public void AggiornamentoLive_ScaricaERegistraIlDownload()
	{
		using (Form1 form = Prepara(Server))
		using (MySqlConnection connection = new MySqlConnection((string)Impostazioni["ConnessioneMySql"]))
		{
			connection.Open();
			// Emptied so exactly one row can be expected after the Live update.
			new MySqlCommand("delete from download", connection).ExecuteNonQuery();
			Assert.Equal("Aggiornamento LIVE completato.", Esegui(form, "controllaaggiornamentilive").Last());
			Assert.Equal(Server, File.GetLastWriteTime("C:/GestGare/LiveGestGare2.exe"));
			MySqlDataReader reader = new MySqlCommand("select Codice_Societa, Programma, Versione from download", connection).ExecuteReader();
			Assert.True(reader.Read());
			Assert.Equal(new object[] { "SOC001", "LIVE", "2.1.0.0" }, new object[] { reader[0], reader[1], reader[2] });
			Assert.False(reader.Read());
		}
	}

	[Fact]
	public void AvvioGestGare_AvviaGestGareMain()
	{
		using (Form1 form = Prepara(Server))
		{
			Esegui(form, "timer3_Tick");
			Assert.True(Avviato("GestGareMain.exe"));
		}
	}

	[Fact]
	public void NessunAggiornamento_NonToccaIFile()
	{
		using (Form1 form = Prepara(Locale.AddYears(-1)))
		{
			Assert.Equal(new[]
			{
				"Non ci sono aggiornamenti per il Cruscotto",
				"Non ci sono aggiornamenti per il GestGare",
				"Non ci sono aggiornamenti disponibili per LIVE.",
				"Avvio GESTGARE in corso, attendere prego..."
			}, Esegui(form, "timer2_Tick"));
			Assert.All(Directory.GetFiles("C:/GestGare", "*.exe"), file => Assert.Equal(Locale, File.GetLastWriteTime(file)));
		}
	}

	[Fact]
	public void ErroriFtp_MostratiEIlControlloSeguenteProsegue()
	{
		// Moving the Cruscotto file off the server makes the first check fail with FTP reply 550,
		// file unavailable.
		File.Move("ftp/Cruscotto/GestGare.exe", "mancante.exe");
		try
		{
			using (Form1 form = Prepara(Locale.AddYears(-1)))
			{
				List<string> righe = Esegui(form, "timer2_Tick");
				Assert.Contains("550", righe[0]);
				Assert.Equal("Non ci sono aggiornamenti per il GestGare", righe[1]);
			}
		}
		finally
		{
			File.Move("mancante.exe", "ftp/Cruscotto/GestGare.exe");
		}
		// Port 1 on loopback is used so every FTP connection fails; the sequence must still
		// produce its four rows and reach the GestGare start without touching Live.
		Impostazioni["ServerFtp"] = "127.0.0.1:1";
		try
		{
			using (Form1 form = Prepara(Server))
			{
				List<string> righe = Esegui(form, "timer2_Tick");
					Assert.Equal(4, righe.Count);
				Assert.Equal("Avvio GESTGARE in corso, attendere prego...", righe[3]);
				Assert.Equal(Locale, File.GetLastWriteTime("C:/GestGare/LiveGestGare2.exe"));
			}
		}
		finally
		{
			// Reload drops the in-memory ServerFtp change, restoring the saved value for later
			// tests.
			Impostazioni.Reload();
		}
	}
}
