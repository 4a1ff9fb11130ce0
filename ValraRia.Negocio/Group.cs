/*
 * Builds a group of classes from an XMI package node. FillContent reads the name into Id,
 * per-language Name and Description from tagged values, and an "orden" value into Order. It also
 * creates one ClassModel per owned class, each sharing the group's logger. Groups sort numerically
 * by Order through CompareTo and the ordering operators, while equality uses Id.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml.XPath;

namespace ValraRia.Negocio
{
	/// <summary>
	/// Summary description for Group.
	/// </summary>
	public class Group : IModel, IComparable
	{
		private string id = "";
		private System.Collections.Hashtable name = new System.Collections.Hashtable();
		private System.Collections.Hashtable description = new System.Collections.Hashtable();
		private System.Collections.ArrayList classes = new System.Collections.ArrayList();
		private Logger log;
		/// <summary>
		/// Text that CompareTo parses as an integer; it stays "" when no "orden" tag is present.
		/// </summary>
		private string order = "";

		public string Id
		{
			get{return id;}
			set{id = value;}
		}
		public System.Collections.Hashtable Name
		{
			get{return name;}
		}

		public System.Collections.Hashtable Description
		{
			get{return description;}
		}

		public System.Collections.ArrayList Classes
		{
			get{return classes;}
		}

		public Logger Log
		{
			get{return log;}
			set{log = value;}
		}

		public string Order
		{
			get{return order;}
			set{order = value;}
		}

		#region IModel Members

		/// <summary>
		/// Name and Description are not cleared, so a repeated language key throws. All failures
		/// are logged and rethrown as InvalidCastException.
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

						if(tag.StartsWith("nombre_grupo_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("nombre_grupo_","");
							if(lang.Length > 0)
								name.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
						else if(tag.StartsWith("descripcion_grupo_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("descripcion_grupo_","");
							if(lang.Length > 0)
								description.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
						else if(tag == "orden")
						{
							// The order tag must match "orden" exactly, case included, unlike the
							// prefix tags above.
							this.order = val;
						}
					}
				}

				// Clases
				XPathNodeIterator class_nodes = node.Select("Foundation.Core.Namespace.ownedElement/Foundation.Core.Class");
				while(class_nodes.MoveNext())
				{
					try
					{
						// Each class gets this group's logger, which it passes on to its
						// attributes.
						ClassModel classModel = new ClassModel();
						classModel.Log = this.log;
						classModel.FillContent(class_nodes.Current);
						this.classes.Add(classModel);
					}
					catch(System.NullReferenceException ex)
					{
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
		/// <returns>Resultado de la comparación por orden</returns>
		public int CompareTo(object obj) 
		{
			try
			{
				int result = 0;
				try
				{
					Group group = (Group)obj;
				
					// A new NumberFormatInfo carries invariant defaults, so parsing does not
					// depend on the current culture.
					System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
					int valThis = Convert.ToInt32(this.Order, provider);
					int valOther = Convert.ToInt32(group.order, provider);
				
					// The result is the numeric difference: Order "3" against "10" gives -7, so
					// "3" sorts first even though it follows "10" as text.
					result = valThis - valOther;
				}
				catch(System.InvalidCastException)
				{
					result = -1;
				}
				catch(System.NullReferenceException)
				{
					result = -1;
				}
				catch(System.InvalidOperationException)
				{
					result = -1;
				}
				catch(System.FormatException)
				{
					// An unparsable Order such as "" or "x", a null obj or another type all give
					// -1, whichever side fails. An out-of-range number is not caught here and ends
					// in the outer handler.
					result = -1;
				}
			
				return result;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		#region Operadores
		public static bool operator ==(Group xValue, Group yValue)              
		{
			// The static object.Equals makes two nulls equal and one null unequal; otherwise Id
			// decides.
			return Equals(xValue, yValue);
		}
    
		public static bool operator !=(Group xValue, Group yValue)              
		{
			try
			{
				return !Equals(xValue, yValue);
			}
			catch(System.InvalidCastException e)
			{
				Logger log = new Logger("");
				log.WriteLog(e);
				return false;
			}
		}

		public static bool operator <(Group xValue, Group yValue)              
		{
			try
			{
				// A null left operand throws before CompareTo and is rethrown as
				// InvalidCastException. A null right operand gives -1, so x < null is true.
				return xValue.CompareTo(yValue) < 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator <=(Group xValue, Group yValue)              
		{
			try
			{
				return xValue.CompareTo(yValue) <= 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator >=(Group xValue, Group yValue)              
		{
			try
			{
				return xValue.CompareTo(yValue) >= 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator >(Group xValue, Group yValue)              
		{
			try
			{
				return xValue.CompareTo(yValue) > 0;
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
		/// Comparador de un objeto de tipo Group con otro
		/// </summary>
		/// <param name="obj">Objeto</param>
		/// <returns>True si han sido iguales. False si son distintos</returns>
		public override bool Equals(object obj)      
		{
			bool result = true;
			try
			{
				Group otherValue = (Group)obj;
			
				// Null or another type gives false. Equality ignores Order, so equal groups can
				// still sort apart.
				result = this.Id == otherValue.Id;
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
			// Constant hash code, consistent with Id-only Equals.
			return 0;   
		}
		#endregion
	}
}
