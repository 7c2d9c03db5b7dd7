/*
 * Saves and loads a settings object as an XML file named after the entry assembly's product.
 * FromCommons picks whether the file lives in the CommonProgramFiles folder or next to the
 * executable. Save serializes the whole instance through XmlHelper and rewrites the file. Load
 * deserializes the file as the runtime type and copies each public property back onto this
 * instance, so derived classes hold the real settings as properties.
 */
using System.Reflection;
using System.Xml.Linq;
using FenteDex.Library.Helpers;

namespace FenteDex.Library.BaseObjects
{
    public class SettingsBase
    {
        private const string APPLICATION_NAME = "";
        private string ApplicationName
        {
            get
            {
                //Cerca os Attributes do Assembly Principal
                Assembly appassembly = GetEntryAssembly();
                // Uses the first AssemblyProductAttribute found; without one, a name like "A.B.C"
                // with more than two dot segments gives "A.B.settings", and shorter names are used
                // whole.
                foreach (object attribute in appassembly.GetCustomAttributes(true))
                {
                    if (attribute is AssemblyProductAttribute)
                        return (attribute as AssemblyProductAttribute).Product + ".settings";
                }
                //Caso não seja encontrado o "Produto" retorna o Nome do Assembly com sufixo ".settings"
                var sArray = appassembly.GetName().Name.Split('.');
                return (sArray.Length > 2 ?
                    sArray[0] + '.' + sArray[1] :
                    appassembly.GetName().Name) + ".settings";
            }
        }

        public bool FromCommons { get; set; }

        protected SettingsBase(bool fromCommons = false)
        {
            FromCommons = fromCommons;
        }

        static Assembly GetEntryAssembly()
        {
            return Assembly.GetEntryAssembly();
        }

        public virtual SettingsBase Load()
        {
            // Current Local - Caminho do Diretorio Local do Executavel 
            var local = GetEntryAssembly();
            // An empty middle segment leaves the combined path unchanged.
            string path = Path.Combine(FromCommons ? Environment.GetEnvironmentVariable("CommonProgramFiles") : Path.GetDirectoryName(local.Location), "", ApplicationName);

            // With no file yet, the instance keeps its current property values.
            if (!File.Exists(path))
                return this;

            // Deserializing as GetType() keeps the derived class's properties, which the loop then
            // assigns onto this instance by name.
            var _Saved = (SettingsBase)XmlHelper.UnSerializer(XElement.Load(path).ToString(), GetType());

            //Carrega os valores dentro da Instancia Local
            foreach (var item in _Saved.GetType().GetProperties())
                GetType().GetProperty(item.Name).SetValue(this, item.GetValue(_Saved, null), null);

            return this;
        }

        public virtual SettingsBase Save()
        {
            // Current Local - Caminho do Diretorio Local do Executavel 
            Assembly local = GetEntryAssembly();

            string pathTemp = (FromCommons ? Environment.GetEnvironmentVariable("CommonProgramFiles") : Path.GetDirectoryName(local.Location));
            string xmlSettings = XmlHelper.DoSerializer(this, string.Empty);

            FileInfo arquivo = new(Path.Combine(pathTemp, "", ApplicationName));
            if (!arquivo.Directory.Exists)
                arquivo.Directory.Create();
            // The old file is deleted so the new document replaces it entirely.
            if (arquivo.Exists)
                arquivo.Delete();

            // The serialized string is parsed again into a document with a UTF-8 declaration and
            // saved unformatted.
            XDocument xmlDoc = new(new XDeclaration("1.0", "UTF-8", string.Empty));
            xmlDoc.Add(XElement.Parse(xmlSettings));
            xmlDoc.Save(Path.Combine(arquivo.FullName), SaveOptions.DisableFormatting);
            return this;
        }
    }
}
