/*
 * Builds a value domain from an XMI class node. FillContent copies the class name into both Id and
 * Name, keeps per-language descriptions, and turns each attribute feature, apart from three
 * reserved names, into an AttributeDomain in Values. Attribute.FillContent creates one of these
 * for every attribute typed by a domain class. Equality, CompareTo and the ordering operators
 * compare Id alone.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml.XPath;

namespace ValraRia.Negocio
{
	/// <summary>
	/// Summary description for Domain.
	/// </summary>
	public class Domain : IModel, IComparable
	{
		private string id = "";
		private string name = "";
		private System.Collections.Hashtable description = new System.Collections.Hashtable();
		/// <summary>
		/// Holds AttributeDomain entries in document order.
		/// </summary>
		private System.Collections.ArrayList values = new System.Collections.ArrayList();
		private Logger log;

		public string Id
		{
			get{return id;}
			set{id = value;}
		}
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		public System.Collections.Hashtable Description
		{
			get{return description;}
		}
		public System.Collections.ArrayList Values
		{
			get{return values;}
		}

		public Logger Log
		{
			get{return log;}
			set{log = value;}
		}

		#region IModel Members

		/// <summary>
		/// Description is not cleared, so a repeated language key throws. Every failure is logged
		/// and rethrown as InvalidCastException.
		/// </summary>
		public void FillContent(System.Xml.XPath.XPathNavigator node)
		{
			try
			{
				XPathNodeIterator nodes;
				string tag;
				string val;

				// Caso de nombre
				nodes = node.SelectChildren("Foundation.Core.ModelElement.name",""); 
				while(nodes.MoveNext()) 
				{ 
					this.id = nodes.Current.Value; 
					this.name = nodes.Current.Value;
				}
			
				XPathNodeIterator tags = node.SelectChildren("Foundation.Core.ModelElement.taggedValue","");
				XPathNavigator tag_value;
				XPathNodeIterator tagNodes;
				XPathNodeIterator valueNodes;
				while(tags.MoveNext())
				{
					tag_value = tags.Current;
					tagNodes = tag_value.Select("Foundation.Extension_Mechanisms.TaggedValue/Foundation.Extension_Mechanisms.TaggedValue.tag");
					valueNodes = tag_value.Select("Foundation.Extension_Mechanisms.TaggedValue/Foundation.Extension_Mechanisms.TaggedValue.value");
					if(tagNodes.Count > 0)
					{
						tagNodes.MoveNext();
						valueNodes.MoveNext();
						tag = tagNodes.Current.Value;
						val = valueNodes.Current.Value;

						// Only "descripcion_dominio_" tags are read, and other tags are ignored.
						// The rest of the tag, lower-cased, becomes the language key.
						if(tag != null && tag.StartsWith("descripcion_dominio_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("descripcion_dominio_","");
							if(lang.Length > 0)
								description.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
					}
				}
				
				XPathNodeIterator attribute_nodes =  node.Select("Foundation.Core.Classifier.feature/Foundation.Core.Attribute");
				while(attribute_nodes.MoveNext())
				{
					try
					{
						AttributeDomain validation = new AttributeDomain();

						XPathNodeIterator node_name = attribute_nodes.Current.SelectChildren("Foundation.Core.ModelElement.name",""); 
						node_name.MoveNext();
						string attributeName = node_name.Current.Value;
						// Attributes named FieldType, MergePolicy or SplitPolicy are skipped, as
						// is one whose name is null. The name test is case-sensitive.
						if(attributeName != null && attributeName != "FieldType" && attributeName != "MergePolicy" && attributeName != "SplitPolicy")
						{
							// The AttributeDomain is not given this domain's logger.
							validation.FillContent(attribute_nodes.Current);
							this.values.Add(validation);
						}
					}
					catch(System.NullReferenceException ex)
					{
						// A NullReferenceException drops only the current attribute.
						if(log != null)
							log.WriteLog(ex.Message);
					}
				}
			}
			catch(System.Exception exc)
			{
				if(log != null)
					log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		#endregion

		/// <summary>
		/// Método para comparar un objeto con otro
		/// </summary>
		/// <param name="obj">Objeto a comparar</param>
		/// <returns>Resultado de comparar los identificadores, -1 si no se pueden comparar</returns>
		public int CompareTo(object obj) 
		{
			try
			{
				int result = 0;
				try
				{
					Domain dom = (Domain)obj;

					// A null or non-Domain obj yields -1 instead of throwing.
					result = string.Compare(this.Id, dom.Id, StringComparison.CurrentCulture);
				}
				catch(System.InvalidCastException)
				{
					result = -1;
				}
				catch(System.NullReferenceException)
				{
					result = -1;
				}

				return result;
			}
			catch(System.Exception exc)
			{
				this.log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		#region Operadores
		public static bool operator ==(Domain xValue, Domain yValue)              
		{
			try
			{
				// Two nulls are equal and one null is unequal; Equals already turns a null
				// argument into false.
				return Equals(xValue, yValue);
			}
			catch(System.NullReferenceException e)
			{
				Logger log = new Logger("");
				log.WriteLog(e);
				return false;
			}
		}
    
		public static bool operator !=(Domain xValue, Domain yValue)              
		{
			try
			{
				return !Equals(xValue, yValue);
			}
			catch(System.NullReferenceException e)
			{
				Logger log = new Logger("");
				log.WriteLog(e);
				return false;
			}
		}

		public static bool operator <(Domain xValue, Domain yValue)              
		{
			try
			{
				// Orders by Id under the current culture. A null operand is logged and rethrown as
				// InvalidCastException.
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) < 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator <=(Domain xValue, Domain yValue)              
		{
			try
			{
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) <= 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator >=(Domain xValue, Domain yValue)              
		{
			try
			{
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) >= 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator >(Domain xValue, Domain yValue)              
		{
			try
			{
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) > 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}
		#endregion

		#region Metodos
		/// <summary>
		/// Comparador de un objeto de tipo Domain con otro
		/// </summary>
		/// <param name="obj">Objeto</param>
		/// <returns>True si han sido iguales. False si son distintos</returns>
		public override bool Equals(object obj)      
		{
			bool result = true;
			try
			{
				Domain otherValue = (Domain)obj;
			
				// Compares the id fields directly; null or another type gives false.
				result = this.id == otherValue.id;
			}
			catch(System.InvalidCastException)
			{
				result = false;
			}
			catch(System.NullReferenceException)
			{
				result = false;
			}
			
			return result;
		}

		public override int GetHashCode()  
		{      
			// Constant hash code, matching Id-only equality.
			return 0;   
		}
		#endregion
	}
}
