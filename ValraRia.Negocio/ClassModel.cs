/*
 * Builds one class of the model from an XMI class node. FillContent reads the name into Id, splits
 * tagged values into per-language Name and Description tables plus subtype and geometry type, and
 * creates one Attribute per attribute feature, handing each the same logger. After the attributes
 * are loaded, the subtype is kept only if it names one of them. Equality uses Id, while CompareTo
 * and the ordering operators sort by the "es" name.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml.XPath;

namespace ValraRia.Negocio
{
	/// <summary>
	/// Elemento Clase que contendrá información como el nombre, 
	/// la descripción del elemento y los atributos(propiedades) 
	/// del mismo.
	/// </summary>
	public class ClassModel : IModel, IComparable
	{
		#region Miembros
		private string id = "";
		private System.Collections.Hashtable name = new System.Collections.Hashtable();
		private System.Collections.Hashtable description = new System.Collections.Hashtable();
		private string subtype = "";
		private string geometryType = "";
		/// <summary>
		/// Filled in document order by FillContent and AddAttribute; holds Attribute instances that
		/// GetAttributeById casts back.
		/// </summary>
		private System.Collections.ArrayList attributes = new System.Collections.ArrayList();
		private Logger log;
		#endregion

		#region Atributos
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

		public string Subtype
		{
			get{return subtype;}
			set{subtype = value;}
		}

		public string GeometryType
		{
			get{return geometryType;}
			set{geometryType = value;}
		}
		
		public System.Collections.ArrayList Attributes
		{
			get{return attributes;}
		}

		public Logger Log
		{
			get{return log;}
			set{log = value;}
		}
		#endregion

		#region Métodos
		/// <summary>
		/// Método para añadir un elemento a la lista
		/// </summary>
		/// <param name="attribute">Atributo - Clase Atributo</param>
		public void AddAttribute(Attribute attribute)
		{
			try
			{
				this.Attributes.Add(attribute);
			}
			catch(System.Exception exc)
			{
				this.log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		/// <summary>
		/// Linear search that returns the first attribute whose Id equals idAttribute by ordinal
		/// string equality, or null when none does. An entry that is not an Attribute makes the
		/// cast fail.
		/// </summary>
		public Attribute GetAttributeById(string idAttribute)
		{
			try
			{
				bool encuentra = false;
				int n = 0;
				Attribute attribute = null;
				while(!encuentra && n < this.Attributes.Count)
				{
					Attribute attr = (Attribute)this.Attributes[n];
					if(attr.Id == idAttribute)
					{
						encuentra = true;
						attribute = attr;
					}
					else
						n++;
				}
				return attribute;
			}
			catch(System.Exception exc)
			{
				this.log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		#region IModel Members

		/// <summary>
		/// As with Attribute, Name and Description are not cleared first, so a repeated language
		/// key throws. All failures are logged and rethrown as InvalidCastException.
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

						// "entidad_ES" with value "Rivers" stores Name["es"] = "Rivers"; the "es"
						// key is the one CompareTo sorts on.
						if(tag.StartsWith("entidad_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("entidad_","");
							if(lang.Length > 0)
								name.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
						else if(tag.StartsWith("descripcion_clase_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("descripcion_clase_","");
							if(lang.Length > 0)
								description.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
						else if(tag.ToLower(CultureInfo.CurrentCulture) == "subtipo")
						{
							this.subtype = val;
						}
						else if(tag.ToLower(CultureInfo.CurrentCulture) == "geometrytype")
						{
							this.geometryType = val;
						}
					}
				}

				// Atributos
				XPathNodeIterator attribute_nodes =  node.Select("Foundation.Core.Classifier.feature/Foundation.Core.Attribute");
				while(attribute_nodes.MoveNext())
				{
					// Only a NullReferenceException skips a single attribute.
					// Attribute.FillContent rethrows its own failures as InvalidCastException,
					// which passes on to the outer handler and stops the whole class.
					try
					{
						Attribute attr = new Attribute();
						attr.Log = log;
						attr.FillContent(attribute_nodes.Current);
						this.Attributes.Add(attr);
					}
					catch(System.NullReferenceException ex)
					{
						if(log != null)
							log.WriteLog(ex.Message);
					}
				}


				// The subtype must name one of this class's attributes by Id: with attributes "A"
				// and "B", a subtype of "B" is kept and "C" is cleared to "".
				if(this.Subtype.Length > 0)
				{
					bool encuentra = false;
					for(int n = 0; n < this.Attributes.Count;n++)
					{
						if(this.Subtype == ((Attribute)this.Attributes[n]).Id)
						{
							encuentra = true;
						}
					}

					if(!encuentra)
						this.Subtype = "";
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
		/// <returns>Resultado de comparar los nombres en español</returns>
		public int CompareTo(object obj) 
		{
			try
			{
				int result = 0;
				try
				{
					ClassModel classTemp = (ClassModel)obj;
					// A missing "es" entry gives null, which string.Compare sorts before any
					// string. A null or non-ClassModel obj yields -1 instead of throwing.
					result = string.Compare((string)this.Name["es"], (string)classTemp.Name["es"], StringComparison.CurrentCulture);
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
		#endregion
        
		#region Operadores
		public static bool operator ==(ClassModel xValue, ClassModel yValue)              
		{
			// The static object.Equals makes two nulls equal and one null unequal; otherwise Id
			// decides.
			return Equals(xValue, yValue);
		}
    
		public static bool operator !=(ClassModel xValue, ClassModel yValue)              
		{
			return !Equals(xValue, yValue);
		}

		public static bool operator <(ClassModel xValue, ClassModel yValue)              
		{
			try
			{
				// A null left operand throws before CompareTo runs and is rethrown as
				// InvalidCastException. A null right operand only gives CompareTo's -1, so x <
				// null is true.
				return xValue.CompareTo(yValue) < 0;
			}
			catch(System.Exception exc)
			{
				Logger log = new Logger("");
				log.WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator <=(ClassModel xValue, ClassModel yValue)              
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

		public static bool operator >=(ClassModel xValue, ClassModel yValue)              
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

		public static bool operator >(ClassModel xValue, ClassModel yValue)              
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
		/// Comparador de un objeto de tipo Class con otro
		/// </summary>
		/// <param name="obj">Objeto</param>
		/// <returns>True si han sido iguales. False si son distintos</returns>
		public override bool Equals(object obj)      
		{
			// Returns false for null or another type and otherwise compares Ids, so two classes
			// with the same Id are equal even if their names differ.
			bool result = true;
			try
			{
				ClassModel otherValue = (ClassModel)obj;
			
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
