/*
 * Drives print jobs through a Windows PrintDocument while polling the printer's status, free
 * buffer and print counter through a native wrapper. OpenPort sets up the port, loads paper data
 * and fills sPrnSet with defaults, and the setters then change that struct. DoPrint queues a copy
 * of the bitmap, pushes the settings into the document and checks the printer status before
 * PrintImage starts printing. PrintImage calls Print whenever buffer space is free, and
 * pd_PrintPage draws, disposes and removes the images in the order they were queued. A blocking
 * call also waits until the print counter has advanced by the number of queued images, or until an
 * error status appears.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace WPFModernVerticalMenu
{
	public class PrinterControler
	{
		private const int BUFF_SIZE = 256;
		private const int NUM_OF_IMAGES = 3;
		/// <summary>
		/// Only OpenPort sets this flag, and while it is false the status and media-class getters
		/// return "N/A".
		/// </summary>
		private bool sbConnect = false;
		/// <summary>
		/// PrintImage clears this flag on entry and sets it only on an error status while waiting.
		/// Both of its loops stop once it is true.
		/// </summary>
		private bool sbAbort = false;
		private PrintDocument sPrintDoc;
		/// <summary>
		/// Holds bitmap clones owned by this class, and pd_PrintPage disposes each one after
		/// drawing it.
		/// </summary>
		private ArrayList sPrintImageArray;
		private int sLifeCountAtStart;
		private int sLifeCountAtFin;
		public int sPagesLeft;
		public int sPrintCount;
		public DevmodePano.StructPrintSetting sPrnSet;
		private int sPaperSize;
		public PrinterControler()
		{
			sPrintDoc = new PrintDocument();
			sPrintImageArray = new ArrayList();
			// These handlers run inside every sPrintDoc.Print() call.
			sPrintDoc.PrintPage += new PrintPageEventHandler(pd_PrintPage);
			sPrintDoc.QueryPageSettings += new QueryPageSettingsEventHandler(pd_QueryPageSettings);
		}
		public void SetPprSize(int size)
		{
			// SetPrintConfig reads the cut count of this paper.
			sPaperSize = size;
			// The size is used as an index into Paper.PaperSize without a range check.
			sPrnSet.PaperSize = (short)Paper.PaperSize[size].Number;
		}

		public void SetResolution(int reso)
		{
			// Values other than 300 or 600 are ignored and leave the earlier values in place. A
			// valid value sets both PrintQuality and YResolution.
			if ((reso != 300) && (reso != 600)) { return; }
			sPrnSet.PrintQuality = (short)reso;
			sPrnSet.YResolution = (short)reso;
		}
		public void SetHighDensityMode(int mode)
		{
			// Only 0 or 1 is accepted, and any other value leaves the setting unchanged.
			if ((mode != 0) && (mode != 1)) { return; }
			sPrnSet.HighDensityMode = mode;
		}
		public void SetOvercoat(int overcoat)
		{
			sPrnSet.OvercoatFinish = overcoat;
		}
		public bool SetPanoramaSetting(bool bLast, float overlapInch)
		{
			int continuous;
			// A last panel sends 0 and any other panel sends 1. The overlap is passed in
			// hundredths of an inch, so 0.25 becomes 25.
			if (bLast == true) { continuous = 0; } else { continuous = 1; }
			return Cx2APIWrapper.PRINTER_CTRL_ContPanorama(continuous, Convert.ToInt32(overlapInch * 100d));
		}
		private void SetPrintConfig()
		{
			// Runs before each job. It copies sPrnSet into the document, resets sPagesLeft to the
			// paper's MultiCut and selects StandardPrintController, which shows no progress
			// dialog.
			sPrintDoc.PrinterSettings.PrinterName = PrinterGlobal.sPrinterName;
			DevmodePano.PrintSetting(ref sPrnSet, ref sPrintDoc, PrinterGlobal.sPrinterName);
			sPagesLeft = Paper.PaperSize[sPaperSize].MultiCut;
			sPrintDoc.PrintController = new StandardPrintController();
		}
		public int AddPrintImage(ref Bitmap bmpImage)
		{
			// A clone is stored so the caller may dispose its own bitmap. The new queue length is
			// returned.
			sPrintImageArray.Add(bmpImage.Clone());
			return sPrintImageArray.Count;
		}
		public bool IsConnected()
		{
			return sbConnect;
		}
		public string GetFirmwareVer()
		{
			return Cx2APIWrapper.PRINTER_INFO_FirmwareVersion();
		}
		public int GetImageCount()
		{
			return sPrintImageArray.Count;
		}
		public bool CheckEnablePanorama()
		{
			string s = "";
			// The string returned through the ref parameter is discarded, and only the boolean
			// result is used.
			return Cx2APIWrapper.PRINTER_INFO_PanoramaPrint(ref s);
		}
		public int GetMediaRemainCount()
		{
			return Cx2APIWrapper.PRINTER_INFO_MediaRemainCount();
		}
		public int GetImageCountInTable()
		{
			return sPrintImageArray.Count;
		}
		public string GetStatusString()
		{
			if (!sbConnect) { return "N/A"; }
			return CommonDef.GetStateStr(PrinterGlobal.sPortNo);
		}
		public string GetMediaClassString()
		{
			if (!sbConnect) { return "N/A"; }
			return CommonDef.GetMediaClassStr(PrinterGlobal.sPortNo);
		}
		public int GetSensorValue(ref float mediaTemp, ref float humid)
		{
			float headTemp = 0f;
			float headVolt = 0f;
			// Head temperature and voltage are read but dropped, and only media temperature and
			// humidity reach the caller.
			return Convert.ToInt32(Cx2Sensor.CX2_GetTempSensorInfo(ref headTemp, ref mediaTemp, ref headVolt, ref humid));
		}
		public int CheckFreeBuffer()
		{
			return PrinterGlobal.sCx2APIInstance.GetFreeBuffer(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo);
		}
		private void setDefaultSetting()
		{
			// Each later match overrides an earlier one, so A5 wins over 8x10, 8x12 and A4. If
			// none exists, sPaperSize keeps its prior value.
			if (Paper.PAPER_A4 != -1) { sPaperSize = Paper.PAPER_A4; }
			if (Paper.PAPER_8x12 != -1) { sPaperSize = Paper.PAPER_8x12; }
			if (Paper.PAPER_8x10 != -1) { sPaperSize = Paper.PAPER_8x10; }
			if (Paper.PAPER_A5 != -1) { sPaperSize = Paper.PAPER_A5; }
			sPrnSet.PaperSize = (short)Paper.PaperSize[sPaperSize].Number;
			sPrnSet.Orientation = 2;
			sPrnSet.PrintQuality = 300;
			sPrnSet.YResolution = 300;
			sPrnSet.HighDensityMode = 0;
			sPrnSet.Border = 0;
			sPrnSet.Sharpness = 2;
			sPrnSet.ICMMethod = 1;
			sPrnSet.ColorAdjustment = 0;
			sPrnSet.AdjGammaR = 0;
			sPrnSet.AdjGammaG = 0;
			sPrnSet.AdjGammaB = 0;
			sPrnSet.AdjBrightnessR = 0;
			sPrnSet.AdjBrightnessG = 0;
			sPrnSet.AdjBrightnessB = 0;
			sPrnSet.AdjContrastR = 0;
			sPrnSet.AdjContrastG = 0;
			sPrnSet.AdjContrastB = 0;
			sPrnSet.AdjChroma = 0;
			sPrnSet.OvercoatFinish = 0;
			sPrnSet.PrintRetry = 0;
			sPrnSet.Cut2inch = 0;
		}
		public bool OpenPort(string printerName, string portName)
		{
			PrinterGlobal.sPrinterName = printerName;
			PrinterGlobal.sPortName = portName;
			// When the name is "None", no initialization runs, yet the method still reports itself
			// connected.
			if (PrinterGlobal.sPrinterName != "None")
			{
				try
				{
					PrinterGlobal.sPortNo = PrinterGlobal.sCx2APIInstance.CvInitialize(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortName);
					// A negative port number from CvInitialize means the port could not be opened.
					if (PrinterGlobal.sPortNo < 0) { sbConnect = false; return false; }
					if (PrinterGlobal.sCx2APIInstance.RegisterPrinterName(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo, PrinterGlobal.sPrinterName) <= 0) { sbConnect = false; return false; }
					DevmodePano.sDevPrinterName = PrinterGlobal.sPrinterName;
					Paper.GetPaperSizeInfo();
					DevmodePano.ExDevModeTopSearch(PrinterGlobal.sPrinterName);
					setDefaultSetting();
				}
				catch (Exception error)
				{
					// Any exception during setup is shown to the user and counts as a failed
					// connection.
					MessageBox.Show(error.ToString());
					sbConnect = false;
					return false;
				}
			}
			sbConnect = true;
			return true;
		}

		public bool DoPrint(ref Bitmap bmpImage, bool bBlockingCall)
		{
			uint uiStatus = 0;
			bool bRet = false;
			if (bmpImage != null)
			{
				AddPrintImage(ref bmpImage);
			}

			// Fails when the queue is empty, for example when the bitmap is null and nothing was
			// queued before.
			if (sPrintImageArray.Count <= 0) { return false; }
			SetPrintConfig();

			uiStatus = PrinterGlobal.sCx2APIInstance.GetStatus(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo);
			// Printing starts only in these five states. In any other state the method returns
			// false and the images stay queued.
			if ((uiStatus == CommonDef.STATUS_USUALLY_IDLE) ||
				(uiStatus == CommonDef.STATUS_USUALLY_COOLING) ||
				(uiStatus == CommonDef.STATUS_USUALLY_MOTCOOLING) ||
				(uiStatus == CommonDef.STATUS_USUALLY_STANDBY_MODE) ||
				(uiStatus == CommonDef.STATUS_USUALLY_PRINTING))
			{
				Application.DoEvents();
				bRet = PrintImage(bBlockingCall);
			}
			return bRet;
		}
		private bool PrintImage(bool bBlockingCall)
		{
			bool bRet = true;
			uint uiStatus = 0;
			sbAbort = false;

			if (sPrintImageArray.Count == 0)
			{
				return false;
			}

			if (bBlockingCall == true)
			{
				this.sLifeCountAtStart = PrinterGlobal.sCx2APIInstance.GetCounterL(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo);
				// The target is the starting counter plus the number of queued images, so a start
				// of 1000 with 3 images waits for 1003.
				sLifeCountAtFin = sLifeCountAtStart + (this.sPrintImageArray.Count);
			}

			while (true)
			{
				if (sbAbort == true) { return bRet; }

				// Print is called only while the printer reports free buffer. The loop ends once
				// pd_PrintPage has emptied the queue, and the wrapper's Sleep(1000) runs between
				// polls.
				if (PrinterGlobal.sCx2APIInstance.GetFreeBuffer(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo) > 0)
				{
					sPrintDoc.Print();
					if (sPrintImageArray.Count == 0) { break; }
				}
				Application.DoEvents();
				Cx2APIWrapper.Sleep(1000);
			}

			// A non-blocking call returns once every image has been handed to the spooler, without
			// waiting for the counter.
			if (bBlockingCall == false) { return (!sbAbort); }

			while (true)
			{
				if (sbAbort == true) { break; }

				Application.DoEvents();
				// Reaching the target counter means every queued image has printed.
				if (PrinterGlobal.sCx2APIInstance.GetCounterL(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo) >= sLifeCountAtFin) { break; }
				uiStatus = PrinterGlobal.sCx2APIInstance.GetStatus(Cx2APIWrapper.PrgEnv, PrinterGlobal.sPortNo);
				if ((uiStatus != CommonDef.STATUS_USUALLY_IDLE) &&
					(uiStatus != CommonDef.STATUS_USUALLY_COOLING) &&
					(uiStatus != CommonDef.STATUS_USUALLY_MOTCOOLING) &&
					(uiStatus != CommonDef.STATUS_USUALLY_STANDBY_MODE) &&
					(uiStatus != CommonDef.STATUS_USUALLY_PRINTING))
				{
					MessageBox.Show("Printing error. Abort printing.", "", MessageBoxButtons.OK);
					sbAbort = true;
					bRet = false;
					break;
				}
				Cx2APIWrapper.Sleep(1000);
			}
			return bRet;
		}
		private void pd_PrintPage(object sender, PrintPageEventArgs e)
		{
			if (sPrintImageArray.Count > 0)
			{
				// The image is stretched over the full page bounds, so a mismatched aspect ratio
				// distorts it.
				e.Graphics.DrawImage((Image)sPrintImageArray[0], 0, 0, e.PageBounds.Width, e.PageBounds.Height);
				((Image)sPrintImageArray[0]).Dispose();
				sPrintImageArray.Remove(sPrintImageArray[0]);
			}
			// sPagesLeft is set from MultiCut and the job keeps going while it stays above zero.
			// With MultiCut 2, the first page leaves 1 and the second leaves 0. Once it reaches
			// zero, each later Print() emits a single page.
			sPagesLeft--;
			sPrintCount++;
			if (sPagesLeft > 0)
			{
				e.HasMorePages = true;
			}
			else
			{
				e.HasMorePages = false;
			}
		}
		protected void pd_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			// Lets the UI process pending messages before each page.
			Application.DoEvents();
		}

	}
}
