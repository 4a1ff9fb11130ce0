/*
 * Builds one model attribute from an XMI node. FillContent reads the name into Id, splits tagged
 * values into per-language Name and Description tables plus action, unit and nillable strings, and
 * then resolves the type reference. A DataType reference is looked up with GetSimpleTypeById and
 * yields a type name and an optional default value string. A Class reference is looked up with
 * GetDomainTypeById and yields a filled Domain stored in Value. Both lookups search from the
 * document root, so the navigator passed to FillContent must belong to the whole XMI document;
 * equality, CompareTo and the ordering operators all work on Id alone.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml.XPath;

namespace ValraRia.Negocio
{
	/// <summary>
	/// Summary description for Attribute.
	/// </summary>
	public class Attribute : IModel, IComparable
	{
		private string id = "";
		private System.Collections.Hashtable name = new System.Collections.Hashtable();
		/// <summary>
		/// Stays "simple" when no type reference is found; otherwise it is replaced by "domain", by
		/// the referenced data type's name, or by "unspecified" after a failure.
		/// </summary>
		private string typeAttribute = "simple";
		private System.Collections.Hashtable description = new System.Collections.Hashtable();
		private string action = "";
		/// <summary>
		/// Holds a Domain when the type is a domain class, the initial-value text when it is a
		/// simple type with a default, or null.
		/// </summary>
		private object value;
		private string uom = "";
		/// <summary>
		/// Kept as text; only a non-empty "valor_nulo" tagged value replaces the default "true".
		/// </summary>
		private string nillable = "true";
		private Logger log;

		public string Id
		{
			get{return id;}
			set{id = value;}
		}
		public System.Collections.Hashtable Name
		{
			get{return name;}
		}

		public string TypeAttribute
		{
			get{return this.typeAttribute;}
			set{this.typeAttribute = value;}
		}
		public System.Collections.Hashtable Description
		{
			get{return description;}
		}
		public object Value
		{
			get{return value;}
			set{this.value = value;}
		}
		public string Action
		{
			get{return action;}
			set{action = value;}
		}
		public string Uom
		{
			get{return uom;}
			set{uom = value;}
		}
		public string Nillable
		{
			get{return nillable;}
			set{nillable = value;}
		}

		public Logger Log
		{
			get{return log;}
			set{log = value;}
		}

		#region IModel Members

		/// <summary>
		/// Expects a fresh instance: the Name and Description tables are never cleared, so a
		/// repeated language key makes Hashtable.Add throw. Any exception here is logged and
		/// rethrown as InvalidCastException.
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
				// If several name children exist, the last one wins.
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
					// Only the first tag and the first value under each tagged value are read, and
					// tagged values without a tag are skipped.
					if(tagNodes.Count > 0)
					{
						tagNodes.MoveNext();
						valueNodes.MoveNext();
						tag = tagNodes.Current.Value;
						val = valueNodes.Current.Value;

						// Prefixes are tested in this order and the first match wins. The language
						// is the rest of the tag, lower-cased: "nombre_atributo_ES" with value
						// "Height" stores Name["es"] = "Height", while a bare prefix with no
						// language is ignored.
						if(tag.StartsWith("nombre_atributo_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("nombre_atributo_","");
							if(lang.Length > 0)
								name.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
						else if(tag.StartsWith("descripcion_atributo_",StringComparison.CurrentCulture))
						{
							// Obtenemos el Idioma
							string lang = tag.Replace("descripcion_atributo_","");
							if(lang.Length > 0)
								description.Add(lang.ToLower(CultureInfo.CurrentCulture),val);
						}
						else if(tag.StartsWith("accion_atributo",StringComparison.CurrentCulture))
						{
							// Unlike units and nillable, an empty value still overwrites the
							// action.
							action = val;
						}
						else if(tag.StartsWith("unidades",StringComparison.CurrentCulture))
						{
							if(val.Length > 0)
								this.uom = val;
						}
						else if(tag.StartsWith("valor_nulo",StringComparison.CurrentCulture))
						{
							if(val.Length > 0)
								this.nillable = val;
						}
					}
				}


				// Obtenemos el tipo
				XPathNodeIterator node_type = node.Select("Foundation.Core.StructuralFeature.type/Foundation.Core.DataType");
				string id = "";
				if(node_type.MoveNext())
				{
					try
					{
						// GetAttribute returns an empty string when xmi.idref is absent, which
						// sends control to the domain-class lookup below.
						id = node_type.Current.GetAttribute("xmi.idref","");				
					}
					catch(System.NullReferenceException ex)
					{
						this.typeAttribute = "unspecified";
						this.value = null;
						if(log != null)
							log.WriteLog(ex.Message);
					}
				}

				// Puede ser que el Valor definido con sea de tipo Dominio
				if(id.Length == 0)
				{
					node_type = node.Select("Foundation.Core.StructuralFeature.type/Foundation.Core.Class");
					// Each matching class reference overwrites id, so the last one is used.
					// typeAttribute becomes "domain" even before the referenced class is found.
					while(node_type.MoveNext())
					{
						try
						{
							id = node_type.Current.GetAttribute("xmi.idref","");				
							this.typeAttribute = "domain";
						}
						catch(System.NullReferenceException ex)
						{
							this.typeAttribute = "unspecified";
							this.value = null;
							if(log != null)
								log.WriteLog(ex.Message);
						}
					}
				}

				// With no reference at all, typeAttribute keeps its prior value and Value is left
				// untouched.
				if(id.Length > 0)
				{
					// Obtenemos el Simple Type
					if(this.typeAttribute == "domain")
					{
						XPathNavigator domain_tmp = GetDomainTypeById(node,id);
						if(domain_tmp != null)
						{
							XPathNodeIterator domain_tmp_name = domain_tmp.Select("Foundation.Core.ModelElement.name");
							try
							{
								domain_tmp_name.MoveNext();

								string typeName = domain_tmp_name.Current.Value;
								
								// The domain shares this attribute's logger and is filled from the
								// referenced class node, not from the attribute node.
								Domain domain = new Domain();
								domain.Log = log;
								domain.FillContent(domain_tmp);
								this.value = domain;
							}
							catch(System.NullReferenceException ex)
							{
								this.typeAttribute = "unspecified";
								this.value = null;
								if(log != null)
									log.WriteLog(ex.Message);
							}
						}
					}
					else
					{
						// Obtenemos el Simple Type
						XPathNavigator simpleType_tmp = GetSimpleTypeById(node,id);
						if(simpleType_tmp != null)
						{
							XPathNodeIterator simpleType_tmp_name = simpleType_tmp.Select("Foundation.Core.ModelElement.name");
							try
							{
								simpleType_tmp_name.MoveNext();

								// TypeAttribute takes the referenced DataType's name, so it holds
								// that name rather than "simple".
								this.typeAttribute = simpleType_tmp_name.Current.Value;

								// The default is read from the attribute node itself and kept as
								// raw expression text. Without an initial value, Value stays as it
								// was.
								XPathNodeIterator defValue = node.Select("Foundation.Core.Attribute.initialValue/Foundation.Data_Types.Expression/Foundation.Data_Types.Expression.body");
								if(defValue.MoveNext())
								{
									this.value = defValue.Current.Value;
								}
							}
							catch(System.NullReferenceException ex)
							{
								this.typeAttribute = "unspecified";
								this.value = null;
								if(log != null)
									log.WriteLog(ex.Message);
							}
						}
					}
				}
			}
			catch(System.Exception exc)
			{
				if(log != null)
					log.WriteLog(exc);
				// Callers therefore see InvalidCastException for any failure, including a
				// duplicate language key.
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		/// <summary>
		/// Returns the Class whose xmi.id equals id inside a package named 'Dominios' at a fixed
		/// depth below the model, or null when none matches. If several match, the last one found
		/// is returned.
		/// </summary>
		public static XPathNavigator GetDomainTypeById(XPathNavigator node, string id)
		{
			try
			{
				XPathNavigator result = null;
				// Cloning leaves the caller's navigator in place, since MoveToRoot would otherwise
				// move it.
				XPathNavigator tmp = node.Clone();
				tmp.MoveToRoot();
				string strQuery = "/XMI/XMI.content/Model_Management.Model/Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Model_Management.Package[Foundation.Core.ModelElement.name='Dominios']";
				XPathNodeIterator domains = tmp.Select(strQuery); 
				while(domains.MoveNext()) 
				{ 
					// The id is quoted through ToXPathLiteral so that quotes inside it cannot end
					// the literal early.
					string strQuery2 = "Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Foundation.Core.Class[@xmi.id=" + ToXPathLiteral(id) + "]";
					XPathNodeIterator dominio = domains.Current.Select(strQuery2); 
					while(dominio.MoveNext())
						result = dominio.Current;
				}
				return result;
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		/// <summary>
		/// Looks up a DataType by xmi.id under packages of the top-level subsystem, searching from
		/// the root of a cloned navigator. Returns the last match, or null.
		/// </summary>
		public static XPathNavigator GetSimpleTypeById(XPathNavigator node, string id)
		{
			try
			{
				XPathNavigator result = null;
				XPathNavigator tmp = node.Clone();
				tmp.MoveToRoot();
				string strQuery = "/XMI/XMI.content/Model_Management.Subsystem/Foundation.Core.Namespace.ownedElement/Model_Management.Package/Foundation.Core.Namespace.ownedElement/Foundation.Core.DataType[@xmi.id=" + ToXPathLiteral(id) + "]";
				XPathNodeIterator simpleType = tmp.Select(strQuery); 
				while(simpleType.MoveNext()) 
				{ 
					result = simpleType.Current;
				}
				return result;
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		/// <summary>
		/// Convierte un texto en un literal XPath válido
		/// </summary>
		/// <param name="text">Texto</param>
		/// <returns>Literal XPath</returns>
		private static string ToXPathLiteral(string text)
		{
			if(text == null)
				return "''";
			// Text without single quotes is wrapped in them: abc becomes 'abc'.
			if(text.IndexOf('\'') < 0)
				return "'" + text + "'";
			// Text with single but no double quotes is wrapped in double quotes instead.
			if(text.IndexOf('"') < 0)
				return "\"" + text + "\"";
			// With both kinds present, the text is split at each single quote and rejoined by
			// concat, each single quote becoming a double-quoted piece: a'b"c becomes
			// concat('a',"'",'b"c').
			return "concat('" + text.Replace("'", "',\"'\",'") + "')";
		}
		#endregion

		/// <summary>
		/// Método para comparar un objeto con otro
		/// </summary>
		/// <param name="obj">Objeto a comparar</param>
		/// <returns>Resultado de comparar los identificadores</returns>
		public int CompareTo(object obj) 
		{
			try
			{		
				// A null obj fails on .id with NullReferenceException, and a non-Attribute fails
				// the cast; both are logged and rethrown as InvalidCastException.
				return string.Compare(this.id, ((Attribute)obj).id, StringComparison.CurrentCulture);
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		#region Operadores
		public static bool operator ==(Attribute xValue, Attribute yValue)              
		{
			// The static object.Equals makes two nulls equal and one null unequal; otherwise the
			// Id comparison in Equals decides.
			return Equals(xValue, yValue);
		}
    
		public static bool operator !=(Attribute xValue, Attribute yValue)              
		{
			return !Equals(xValue, yValue);
		}

		public static bool operator <(Attribute xValue, Attribute yValue)              
		{
			try
			{
				// Orders by Id under the current culture. A null operand throws, is logged through
				// a logger built with an empty path (which writes to no file), and is rethrown as
				// InvalidCastException.
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) < 0;
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator <=(Attribute xValue, Attribute yValue)              
		{
			try
			{
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) <= 0;
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator >=(Attribute xValue, Attribute yValue)              
		{
			try
			{
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) >= 0;
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		public static bool operator >(Attribute xValue, Attribute yValue)              
		{
			try
			{
				return string.Compare(xValue.Id, yValue.Id, StringComparison.CurrentCulture) > 0;
			}
			catch(System.Exception exc)
			{
				new Logger("").WriteLog(exc);
				throw new System.InvalidCastException(exc.Message,exc);
			}
		}

		#endregion

		#region Metodos
		/// <summary>
		/// Comparador de un objeto de tipo Attribute con otro
		/// </summary>
		/// <param name="obj">Objeto</param>
		/// <returns>True si han sido iguales. False si son distintos</returns>
		public override bool Equals(object obj)      
		{
			// A null obj passes the cast and then fails on its Id, and any other type fails the
			// cast; both end as false.
			bool result = true;
			try
			{
				Attribute otherValue = (Attribute)obj;
			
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
			// A constant keeps objects with equal Ids on equal hash codes, since Equals compares
			// only Id.
			return 0;   
		}

		#endregion
	}
}
