/*
 * Action that refers to a GameVariable by name, listed as gameVariable in its attribute table. It
 * keeps both the name and a GameVariable reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using iQualevia.Entities;
using iQualevia.Entities.Components;
using iQualevia.Extensions;
using Microsoft.Xna.Framework;

namespace iQualevia.Behaviours.Actions
{
    class SaveVariableAction : Action
    {
        GameVariable _variable;
        string _variableName;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"gameVariable",1},
		};

        /// <summary>The file that keeps a saved game variable, under the user's data folder.</summary>
        internal static string VariableFile(string variableName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                "iQualevia", "variables", variableName + ".txt");
        }

        public override void Act(GameTime gameTime)
        {
            string file = VariableFile(_variableName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, _variable.Value.ToString(CultureInfo.InvariantCulture));
        }

        public override void Initialize(IGameContext context)
        {
            _variable = context.GetGameVariable(_variableName);
        }

        public override void Load(XElement xmlElement, bool readRealtimeData)
        {
            xmlElement.CheckAttributes(attributesAndElements);
            _variableName = xmlElement.GetString("gameVariable");
        }
    }
}
