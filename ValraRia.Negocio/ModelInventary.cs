/*
 * Holds a whole model as plain data: version, clave and header XSD strings, a list of groups, and
 * ClassModel slots for the common class and metadata. Every field starts empty or as a new
 * ClassModel, so getters return non-null values until a setter assigns null.
 */
using System;
using System.Collections;

namespace ValraRia.Negocio
{
	/// <summary>
	/// Summary description for ModelInventary.
	/// </summary>
	#region Clase Modelo
    public class ModelInventary
	{
		#region Atributos
		private string version = "";
		private string clave = "";
		private string headXsd = "";
		/// <summary>
		/// Has no setter, so callers add to this existing list.
		/// </summary>
		private System.Collections.ArrayList groups = new System.Collections.ArrayList();
		private ClassModel commonClass = new ClassModel();
		private ClassModel metadata = new ClassModel();

		public string Version
		{
			get{return this.version;}
			set{this.version = value;}
		}
		public string Clave
		{
			get{return this.clave;}
			set{this.clave = value;}
		}
		public string HeadXsd
		{
			get{return headXsd;}
			set{headXsd = value;}
		}
		public System.Collections.ArrayList Groups
		{
			get{return this.groups;}
		}

		public ClassModel CommonClass
		{
			get{return this.commonClass;}
			set{this.commonClass = value;}
		}
		public ClassModel Metadata
		{
			get{return this.metadata;}
			set{this.metadata = value;}
		}
		#endregion
	}
	#endregion
}
