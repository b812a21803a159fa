/*
 * Renders the GeneXus Rules part that declares the parm rule of a procedure in a PXOAV pattern
 * instance. The host fills the Object, Part, Instance and Element entries of the property table
 * and then calls RenderCode. RenderCode loads the OAV instance and the model's settings into the
 * global OAV configuration, reads the element's own XML for its parameters, and derives variable
 * names from configured suffixes. It then writes one Part element whose parm list holds the
 * optional definition keys, class and id, followed by &OAVAttributeId. The factory returns a new
 * template for a matching name.
 */
namespace Artech.TemplateEngine
{
	using System;
	using System.IO;
	using System.Text.RegularExpressions;
	using PuntoExe.Patterns.PXOAV;
	using PuntoExe.Patterns.PXOAV.Helpers;
	using Artech.Genexus;
	using Artech.Template.Base;
	using Artech.Architecture.Common.Objects;
	using Artech.Helper;
	using Artech.Common.Diagnostics;
	using Artech.Packages.Patterns.Objects;
	using Artech.Packages.Patterns.Diagnostics;
	using Artech.Genexus.Common.Objects;
	using Artech.Genexus.Common;
	using Group = Artech.Genexus.Common.Objects.Group;
	
	[System.Serializable()]
	public class ValuesDeleteAttributeValuesProcedureRules :
		Template,
		ITemplateInterface,
		ITemplateInfoInterface,
		IMainTemplateInterface
	{
		//directory where root template is located
		private static string myDirectoryName = "P:\\Patterns\\PuntoExe\\5.0\\for MelmeLia\\DktCompiler\\PXOAV\\";
		//all templates included in template must overwrite this field		
		public static string myLanguageString = "C#";
		//the same for all templates 
		public static string myDescription = "";
		//the same for all templates 
		public static string myTargetLanguage = "GX";

		/// <summary>
		/// Each instance gets its own table holding the four typed entries that the Object, Part,
		/// Instance and Element properties read and write by key.
		/// </summary>
		protected PropertyTable m_Properties = CreatePropertiesTable();		

		public ValuesDeleteAttributeValuesProcedureRules() 
		{
		}

		public virtual bool IsMainTemplate
		{
			get { return true; }
		}

		/// <summary>
		/// These setters write static fields, so a change made through one template is seen by
		/// every instance of this class.
		/// </summary>
		public virtual string DirectoryName
		{
			get
			{
				return myDirectoryName;
			}
			set
			{
				myDirectoryName = value;
			}
		}

		public virtual string LanguageString
		{
			get
			{
				return myLanguageString;
			}
			set
			{
				myLanguageString = value;
			}
		}

		public virtual string Description
		{
			get
			{
				return myDescription;
			}
			set
			{
				myDescription = value;
			}
		}

		public virtual string TargetLanguage
		{
			get
			{
				return myTargetLanguage;
			}
			set
			{
				myTargetLanguage = value;
			}
		}

		// Summary:
		//     All template's properties are stored in a object of class PropertyTable (as a member of a Properties map).
		//     This property permits to get or set whole table.
		// Return:
		//    Return a	PropertyTable * object.
		public virtual PropertyTable PropertiesObject
		{
			get
			{
				return m_Properties;
			}
			set
			{
				m_Properties = value;
			}
		}

        //Object [type Artech.Architecture.Common.Objects.KBObject]
		[System.ComponentModel.Description("")]
		public virtual KBObject Object
		{
			get
			{
				// The stored value is cast on read, so an entry holding another type throws
				// InvalidCastException here.
				return (KBObject)m_Properties["Object"];
			}
			set
			{
				m_Properties["Object"] = value;
			}
		}

        //Part [type Artech.Architecture.Common.Objects.KBObjectPart]
		[System.ComponentModel.Description("")]
		public virtual KBObjectPart Part
		{
			get
			{
				return (KBObjectPart)m_Properties["Part"];
			}
			set
			{
				m_Properties["Part"] = value;
			}
		}

        //Instance [type Artech.Packages.Patterns.Objects.PatternInstance]
		[System.ComponentModel.Description("")]
		public virtual PatternInstance Instance
		{
			get
			{
				return (PatternInstance)m_Properties["Instance"];
			}
			set
			{
				m_Properties["Instance"] = value;
			}
		}

        //Element [type Artech.Packages.Patterns.Objects.PatternInstanceElement]
		[System.ComponentModel.Description("")]
		public virtual PatternInstanceElement Element
		{
			get
			{
				return (PatternInstanceElement)m_Properties["Element"];
			}
			set
			{
				m_Properties["Element"] = value;
			}
		}

		/// <summary>
		/// Replaces the table with a fresh one, dropping any Object, Part, Instance or Element set
		/// before.
		/// </summary>
		public virtual void CreateEmptyPropertiesTable()
		{
			m_Properties = CreatePropertiesTable();
		}

		public virtual void RenderCode(TextWriter writer)
		{
            // Instance and Element must be set before this call, since both are dereferenced at
            // once.
            PXOAVInstance instanceOAV = PXOAVInstance.Load( Instance );
            ProcedureElement procElement = instanceOAV.GetElement<ProcedureElement>( Element );
            PXOAVSettings configSettings = PXOAVSettings.Get( Instance.Model );
            // Loading the settings into the global configuration must happen before the
            // GlobalOAVConfig.Config.Suffix and SystemAttribute calls below, which read it.
            GlobalOAVConfig.FromXml( configSettings );
            PuntoExe.Patterns.PXTools.Helper.GlobalConfigGeneral.FromXml( configSettings.ToXmlDocument() );   
            System.Xml.XmlDocument instanceDoc = ((PatternBasePart)Instance.PatternPart).ToXmlDocument(); 
            // Element.InternalPath is used as an XPath into the instance XML, and the node found
            // is what DktOAVParameters reads its flags from.
            System.Xml.XmlNode xnInstanceXMLElement = instanceDoc.SelectSingleNode( Element.InternalPath ); //Get XML from Instance to retrieve attributes params.
            DktOAVParameters oavParameters = new DktOAVParameters( instanceOAV, xnInstanceXMLElement );
            Transaction definitionTrn = instanceOAV.Definition != null ? instanceOAV.Definition.ParentTransaction : null;
            Transaction valuesTrn = instanceOAV.Values.ParentTransaction;
            string attsPrefix = null;
            string attsSuffix = null;
            string idSuffix = null;
			if( instanceOAV.Definition != null )
			{
                //Common variables - ConsultValAtt
                attsPrefix = instanceOAV.Definition.AttributesPrefix;
                // Names are chained: the attribute suffix is derived from the prefix, and the id
                // suffix from the attribute suffix.
                attsSuffix = GlobalOAVConfig.Config.Suffix( "DefinitionAttributes", attsPrefix );
                idSuffix = GlobalOAVConfig.Config.Suffix( "DefinitionId", attsSuffix );
            }
            // The trailing comma and space let the next parameters be appended directly; without a
            // definition transaction this adds nothing.
            string definitionTrnKeysParms = definitionTrn != null ? GlobalOAV.ParmInTrnKeysAsVariables( definitionTrn ) + ", " : "";
            bool hasDefinitionClass = InstanceHelper.HasClasses( instanceOAV.Classes );
			Group definitionSubtypeGroup = null;
			string definitionClassField = null;
			if( definitionTrn != null )
				definitionSubtypeGroup = instanceOAV.Definition.SubtypeGroup;
			// With a definition transaction the class variable name comes from the definition
			// suffix chain; otherwise it is the configured system attribute name.
			if( hasDefinitionClass )
			{
				if( definitionTrn != null )
					definitionClassField = GlobalOAVConfig.Config.Suffix( "DefinitionClass", attsSuffix );
				else
					definitionClassField = GlobalOAVConfig.Config.SystemAttribute( "SystemObjectOAVAttributeClass" );
			}
			// With no definition transaction, no classes and HasDefinitionId false, the source
			// written is parm(in: &OAVAttributeId);.
			Write( writer, "<Part type=\"");
			Write( writer, PartType.Rules  );
			Write( writer, "\">\r\n\t<Source><![CDATA[parm(");
			Write( writer, definitionTrnKeysParms);
			Write( writer, hasDefinitionClass ? "in: &" + definitionClassField + ", " : "");
			// The definition id parameter is added when the instance XML asks for it and a definition
			// exists, the only case in which idSuffix is set.
			Write( writer, oavParameters.HasDefinitionId ? "in: &" + idSuffix + ", " : "" );
			// &OAVAttributeId is always written and closes the list, which is why every optional
			// parameter before it ends with a comma.
			Write( writer, "in: &OAVAttributeId);]]>\r\n\t</Source>\r\n</Part>\r\n\r\n");
		}

		/// <summary>
		/// Nothing is held that needs releasing, so this is empty.
		/// </summary>
		public virtual void DisposeDomain()
		{
		}

		
		/// <summary>
		/// Used both by the field initializer and by CreateEmptyPropertiesTable, so both produce
		/// tables with the same four entries.
		/// </summary>
		private static PropertyTable CreatePropertiesTable()
		{
			PropertyTable table = new PropertyTable();
			PropertySpec property;

			// KBObject Object
			property = new PropertySpec("Object", typeof(KBObject));
			table.Properties.Add(property);

			// KBObjectPart Part
			property = new PropertySpec("Part", typeof(KBObjectPart));
			table.Properties.Add(property);

			// PatternInstance Instance
			property = new PropertySpec("Instance", typeof(PatternInstance));
			table.Properties.Add(property);

			// PatternInstanceElement Element
			property = new PropertySpec("Element", typeof(PatternInstanceElement));
			table.Properties.Add(property);

			return table;
		}
	}

	[System.Serializable()]
	public class TemplatesClassesFactory
	{
		private TemplatesClassesFactory()
		{
		}

		/// <summary>
		/// Matching is exact and case-sensitive; any other name yields null, so callers must check
		/// the result.
		/// </summary>
		public static Template GetTemplateInstance( string templateName )
		{
			switch ( templateName )
			{
			case "ValuesDeleteAttributeValuesProcedureRules":
				return new ValuesDeleteAttributeValuesProcedureRules();
			default:
				return null;
			}
		}
	}
}
