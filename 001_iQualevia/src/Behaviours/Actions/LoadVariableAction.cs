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
    class LoadVariableAction : Action
    {
        GameVariable _variable;
        string _variableName;

		static Dictionary<string, int> attributesAndElements = new Dictionary<string, int>
		{
			{"gameVariable",1},
		};

        public override void Act(GameTime gameTime)
        {
            // A variable never saved keeps its value.
            string file = SaveVariableAction.VariableFile(_variableName);
            if (File.Exists(file))
                _variable.SetValue(int.Parse(File.ReadAllText(file), CultureInfo.InvariantCulture));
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
