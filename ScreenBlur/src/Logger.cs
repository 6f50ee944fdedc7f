/*
 * Writes a binary event log with one .dat file per UTC day under LogsPath. Each record holds the
 * minute of the day, an event id and an optional encrypted text. The public event methods map to
 * fixed ids and write only while Enabled, which also needs a license. Get turns an id back into
 * the translated text built by Init, so Init must run first, and it can colour a grid row. Clean
 * trims each log folder to a clamped number of files.
 */
using PELRIMEX;
using PELRIMEX.Compare;
using PELRIMEX.Interface;
using PELRIMEX.IO;
using PELRIMEX.Translate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ScreenBlur{
	internal sealed class Logger{
		private bool _Enabled;

		/// <summary>
		/// The setter stores the choice, but the getter also needs Sett.Licensed, so logging stays
		/// off while unlicensed.
		/// </summary>
		internal bool Enabled{
			get{
				return _Enabled&&Sett.Licensed;
			}
			set{
				_Enabled=value;
			}
		}

		/// <summary>
		/// Index is the event id used by Add and Get, so its order must match the ids in the event
		/// methods; it stays null until Init runs.
		/// </summary>
		private string[] Events;

		internal void Init(){
			Events=new string[]{
				Trans.Get("Application start"),
				Trans.Get("Application exit"),
				Trans.Get("Application exit after computer restart"),
				Trans.Get("Lock on idle enabled"),
				Trans.Get("Lock on idle temporarily disabled"),
				Trans.Get("Screen locked on demand"),
				Trans.Get("Screen locked on idle"),
				Trans.Get("Screen locked on resume"),
				Trans.Get("Screen locked on login"),
				Trans.Get("Screen locked on restart"),
				Trans.Get("Screen locked on schedule"),
				Trans.Get("Screen unlocked"),
				Trans.Get("Screen unlocked on schedule"),
				Trans.Get("Screen unlocked on user disconnect"),
				Trans.Get("Windows user locked"),
				Trans.Get("Windows user unlocked"),
				Trans.Get("Windows user logs off"),
				Trans.Get("System sleep requested on idle"),
				Trans.Get("System sleep requested"),
				Trans.Get("Windows user log off requested"),
				Trans.Get("System shut down requested"),
				Trans.Get("System restart requested"),
				Trans.Get("System enters sleep mode"),
				Trans.Get("System resumed from sleep"),
				Trans.Get("System shuts down"),
				Trans.Get("Windows File Explorer closed"),
				Trans.Get("Windows File Explorer started")
			};
		}

		private void Add(int id,string text=null){
			DateTime utcNow=Time.UtcNow;
			// Nothing is written while the clock reads before 2024; a date of 5 March 2025 names
			// the file 250305.dat.
			if(utcNow.Year<2024){
				return;
			}
			string path=$"{Program.LogsPath}{utcNow.Year-2000}{utcNow.Month.ToString("00")}{utcNow.Day.ToString("00")}.dat";
			bool hasText=Str.NotEmpty(text);
			using(BinaryWriter binaryWriter=Data.BW()){
				double totalMinutes=Math.Floor(utcNow.TimeOfDay.TotalMinutes);
				// The sign of the whole minute of day marks a text payload: 90.5 minutes becomes -90
				// with text, and minute 0 with text is stored as -1 since -0 cannot be told apart.
				binaryWriter.Write(Convert.ToInt16(hasText?((totalMinutes==0.0)?(-1.0):(totalMinutes=-totalMinutes)):totalMinutes));
				// The id is stored as one byte; the ids used here run from 0 to 26.
				binaryWriter.Write(Convert.ToByte(id));
				if(hasText){
					int len;
					byte[] bytes=Str.ToBytes(text,out len);
					// Lengths up to 255 take one byte; longer ones are a zero byte and then a
					// UInt16, e.g. 300 is written as 0, 300.
					if(len>255){
						binaryWriter.Write(Convert.ToByte(0));
						binaryWriter.Write(Convert.ToUInt16(len));
					}else{
						binaryWriter.Write(Convert.ToByte(len));
					}
					binaryWriter.Write(Data.Encrypt(bytes));
				}
				// The error mode follows the lock state: a dialog while locked, a normal message
				// otherwise.
				Try.WriteBW(binaryWriter,path,Program.Lock.Locked?Err.Dialog:Err.Show,true);
			}
		}

		/// <summary>
		/// Ids with no case leave the row style unchanged; the returned text comes from Events, so
		/// an id outside 0 to 26 throws.
		/// </summary>
		internal string Get(int id,DataGridViewRow r=null){
			if(r!=null){
				switch(id){
				case 0:
					r.DefaultCellStyle=Grid.GrayTextStyle;
					break;
				case 1:
					r.DefaultCellStyle=Grid.GrayTextStyle;
					break;
				case 2:
					r.DefaultCellStyle=Grid.GreenTextStyle;
					break;
				case 5:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 6:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 7:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 8:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 9:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 10:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 11:
					r.DefaultCellStyle=Grid.GreenTextStyle;
					break;
				case 12:
					r.DefaultCellStyle=Grid.GreenTextStyle;
					break;
				case 13:
					r.DefaultCellStyle=Grid.GreenTextStyle;
					break;
				case 22:
					r.DefaultCellStyle=Grid.GrayTextStyle;
					break;
				case 23:
					r.DefaultCellStyle=Grid.GrayTextStyle;
					break;
				case 25:
					r.DefaultCellStyle=Grid.RedTextStyle;
					break;
				case 26:
					r.DefaultCellStyle=Grid.GreenTextStyle;
					break;
				}
			}
			return Events[id];
		}

		/// <summary>
		/// Days to keep come from the first line of the settings file, default 31, and are clamped
		/// to 10 to 100, e.g. 5 becomes 10 and 365 becomes 100; unparsable text keeps 31.
		/// </summary>
		internal void Clean(params string[] paths){
			int daysToKeep=31;
			using(StreamReader streamReader=Try.StreamReader(Program.DaysToKeepLogsFile,Err.Show)){
				int days;
				if(Data.HasData(streamReader)&&int.TryParse(streamReader.ReadLine().Trim(),out days)){
					daysToKeep=days;
					if(daysToKeep<10){
						daysToKeep=10;
					}else if(daysToKeep>100){
						daysToKeep=100;
					}
				}
			}
			foreach(string path in paths){
				List<string> names=null;
				int length=0;
				// Deletes the surplus first entries in the comparer's order, e.g. 40 files with 31
				// to keep deletes 9.
				if(Folders.GetFiles(path,".dat",out names,out length,false,Err.Show)&&length>daysToKeep){
					names.Sort(new FileNameAscendingComparer());
					length-=daysToKeep;
					for(int i=0;i<length;i++){
						Files.Delete(names[i],Err.Dialog);
					}
				}
			}
		}

		internal void ApplicationStart(){
			if(Enabled){
				Add(0);
			}
		}

		internal void ApplicationExit(){
			if(Enabled){
				Add(1);
			}
		}

		internal void ApplicationExitAfterRestart(){
			if(Enabled){
				Add(2);
			}
		}

		internal void LockOnIdle(bool enabled){
			if(Enabled){
				Add(enabled?3:4);
			}
		}

		/// <summary>
		/// Preview and any reason not listed write nothing; use is logged as id 10, screen locked
		/// on schedule.
		/// </summary>
		internal void ScreenLocked(LockReason reason){
			if(Enabled){
				switch(reason){
				case LockReason.demand:
					Add(5);
					break;
				case LockReason.idle:
					Add(6);
					break;
				case LockReason.resume:
					Add(7);
					break;
				case LockReason.login:
					Add(8);
					break;
				case LockReason.restart:
					Add(9);
					break;
				case LockReason.use:
					Add(10);
					break;
				}
			}
		}

		/// <summary>
		/// The optional user name becomes the record's encrypted text.
		/// </summary>
		internal void ScreenUnlocked(string user=null){
			if(Enabled){
				Add(11,user);
			}
		}

		internal void ScreenUnlockedOnSchedule(){
			if(Enabled){
				Add(12);
			}
		}

		internal void ScreenUnlockedOnUserDisconnect(){
			if(Enabled){
				Add(13);
			}
		}

		internal void UserLocked(){
			if(Enabled){
				Add(14);
			}
		}

		internal void UserUnlocked(){
			if(Enabled){
				Add(15);
			}
		}

		internal void UserLogOff(){
			if(Enabled){
				Add(16);
			}
		}

		internal void SystemSleepRequestedOnIdle(){
			if(Enabled){
				Add(17);
			}
		}

		internal void SystemSleepRequested(){
			if(Enabled){
				Add(18);
			}
		}

		internal void UserLogOffRequested(){
			if(Enabled){
				Add(19);
			}
		}

		internal void SystemShutDownRequested(){
			if(Enabled){
				Add(20);
			}
		}

		internal void SystemRestartRequested(){
			if(Enabled){
				Add(21);
			}
		}

		internal void SystemSleep(){
			if(Enabled){
				Add(22);
			}
		}

		internal void SystemResumed(){
			if(Enabled){
				Add(23);
			}
		}

		internal void SystemShutDown(){
			if(Enabled){
				Add(24);
			}
		}

		internal void FileExplorerClosed(){
			if(Enabled){
				Add(25);
			}
		}

		internal void FileExplorerStarted(string user=null){
			if(Enabled){
				Add(26,user);
			}
		}
	}
}
