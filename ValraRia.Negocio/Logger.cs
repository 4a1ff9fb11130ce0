using System;
using System.IO;
using System.Windows.Forms;

namespace ValraRia.Negocio
{
	/// <summary>
	/// Logger para la aplicación
	/// </summary>
	public class Logger
	{
		private string logPath;
		private bool error;

		/// <summary>
		/// Constructora del Logger
		/// </summary>
		/// <param name="logPath">Ruta del Log</param>
		public Logger(string logPath)
		{
			try
			{
				if(logPath != null && logPath.Length > 0)
				{
					if(!File.Exists(logPath))
					{
						// The file is created and closed at once, so that later appends have a
						// file to write to.
						FileStream f = File.Create(logPath);
						f.Close();
						this.logPath = logPath;
					}
					else
						this.logPath = logPath;
				}
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		/// <summary>
		/// Método para escribir un texto en el Log
		/// </summary>
		/// <param name="text">Texto a escribir</param>
		public void WriteLog(string text)
		{
			try
			{
				// Error is set on every call, even when nothing is written. It means "something
				// was logged", not that the write succeeded.
				this.error = true;
				if(logPath != null && logPath.Length > 0)
				{
					try
					{
						StreamWriter sw = File.AppendText(logPath);
						sw.WriteLine(text);
						sw.Close();                
					}
					catch(System.IO.IOException){}
					catch(System.NullReferenceException){}
				}
			}
			catch(System.Exception exc)
			{
				this.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}
        
		/// <summary>
		/// Escribe una excepción en el Log
		/// </summary>
		/// <param name="exc">Excepción a registrar</param>
		public void WriteLog(Exception exc)
		{
			try
			{
				this.WriteLog(exc.Message);
			}
			catch(System.Exception exc2)
			{
				this.WriteLog(exc2);
				throw new System.InvalidCastException(exc2.Message,exc2);
			}
		}

		// Propiedad que nos informa de que se ha producido un error en la aplicación
		public bool Error
		{
			get{return this.error;}
			set{this.error = value;}
		}

		/// <summary>
		/// After Delete, the next WriteLog recreates the file, because File.AppendText creates a
		/// missing file.
		/// </summary>
		public void Delete()
		{
			try
			{
				if(this.logPath != null && this.logPath.Length > 0)
				{
					try
					{
						File.Delete(this.logPath);
					}
					catch(System.IO.IOException io_Exc)
					{
						MessageBox.Show("No se ha podido borrar el fichero de log.\n(" + io_Exc.Message + ")","Aviso",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1,MessageBoxOptions.RightAlign);
					}
					catch(System.NullReferenceException nullRef_Exc)
					{
						MessageBox.Show("No se ha podido borrar el fichero de log.\n(" + nullRef_Exc.Message + ")","Aviso",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1,MessageBoxOptions.RightAlign);
					}
				}
			}
			catch(System.Exception exc)
			{
				this.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

	}
}
