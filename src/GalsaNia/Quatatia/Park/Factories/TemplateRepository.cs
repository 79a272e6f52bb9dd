using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park.Factories
{
    /// <summary>
    /// This templateRepository is used for storing and managing the static template data received from the server
    /// </summary>
    public class TemplateRepository<TTemplate> where TTemplate:VOParkObjectTemplate
    {
        /// <summary>
        /// Stays null until SetTemplates runs, so every lookup below throws if called before the
        /// first load.
        /// </summary>
        protected List<TTemplate> templates;

        #region Constructor(s)

        public TemplateRepository()
        {

        }

        #endregion

        #region API

        /// <summary>
        /// Fetches a template based on its game ID
        /// </summary>
        public TTemplate GetTemplate(int id)
        {
            foreach (var template in templates)
            {
                if (template.id == id)
                {
                    return template;
                }
            }

            return null;
        }

        public IEnumerable<TTemplate> GetTemplates()
        {
            return templates;
        }
       
        /// <summary>
        /// Same lookup as GetTemplateByType, but it goes through LINQ and uses == instead of
        /// Equals.
        /// </summary>
        public TTemplate GetTemplate(string name)
        {
            return templates.FirstOrDefault(each => each.game_object_type == name);
        }

        /// <summary>
        /// Returns the first template with this card id, or null. With duplicate card ids, the
        /// later ones are never reached.
        /// </summary>
        public TTemplate GetTemplateByCardID(int cardID)
        {
            foreach (var template in templates)
            {
                if (template.card_id == cardID)
                {
                    return template;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls Equals on each template's game_object_type, so a template whose type is null
        /// throws here.
        /// </summary>
        public TTemplate GetTemplateByType(String gameObjectType)
        {
            foreach (var template in templates)
            {
                if (template.game_object_type.Equals(gameObjectType))
                {
                    return template;
                }
            }
            return null;
        }

        /// <summary>
        /// The first load, or a load after ClearTemplates, takes a copy of the new sequence. Later
        /// loads merge into the same list, so callers that hold a template keep the same object.
        /// </summary>
        internal void SetTemplates(IEnumerable<TTemplate> newTemplates)
        {
            if (templates == null || templates.Count == 0)
            {
                templates = newTemplates.ToList();
            }
            else
            {
                // The list is not empty, so existing template objects are changed in place rather
                // than replaced.
                UpdateOrExtendTemplates(templates, newTemplates);
            }
        }

        /// <summary>
        /// Extends or updates old templates by new ones
        /// </summary>
        /// This allows to update some templates and extend some others. It's supposed to be used when some dynamic update downloads is supported
        private void UpdateOrExtendTemplates(List<TTemplate> oldTemplates, IEnumerable<TTemplate> newTemplates)
        {
            // Records which old ids were matched, so the extend step below only appends ids that
            // are new.
            var updatedTemplates = new List<TTemplate>();
            //updating - processing elements with the same id
            //found some templates containing the same id as the new ones?
            foreach (var template in oldTemplates)
            {
                var newTemplate = newTemplates.FirstOrDefault(t => t.id == template.id);
                if (newTemplate == null)
                {
                    continue;
                }
                // Copies the new values onto the old instance, so references already handed out
                // see the update.
                Reflection.CopyProperties(newTemplate, template);
                updatedTemplates.Add(template);
            }
            //remove templates that were not provided
            oldTemplates.RemoveAll(t => newTemplates.FirstOrDefault(u => u.id == t.id) == null);

            //extending - processing elements that were not processed by updating
            var addedTemplates = newTemplates.Where(t => updatedTemplates.FirstOrDefault(u => u.id == t.id) == null);
            //add the rest to the old ones - so the old ones are expanded with some new templates (not overriding any old ones)
            oldTemplates.AddRange(addedTemplates);
        }

        /// <summary>
        /// Empties the list but keeps the instance, so the next SetTemplates call takes the
        /// fresh-copy path.
        /// </summary>
        internal void ClearTemplates()
        {
            if (templates != null)
            {
                templates.Clear();
            }
        }
    }
    #endregion
}
