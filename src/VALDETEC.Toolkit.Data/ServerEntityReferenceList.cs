/*
 * Tracks a WCF server entity's single-valued relationship references, keyed by relationship name,
 * both in registration order and by name. AddReference obtains each reference from the entity's
 * RelationshipManager. SetReference swaps in a replacement, re-initializes it in the manager, and
 * updates both the list and the dictionary. LoadData loads every reference that is not yet loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    class ServerEntityReferenceList : IEnumerable<EntityReference>
    {
        public ServerEntityReferenceList(WcfServerObject parent)
        {
            fParent = parent;
            // The cast requires the parent entity to implement IEntityWithRelationships.
            fManager = ((IEntityWithRelationships)fParent).RelationshipManager;
            fList = new List<Tuple<string, string, EntityReference>>();
            fDictionary = new Dictionary<string, Tuple<string, string, EntityReference>>();
        }

        public IEnumerator<EntityReference> GetEnumerator()
        {
            foreach (var item in fList)
            {
                yield return item.Item3;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void AddReference<T>(string relationShipName, string targetRoleName) where T : class
        {
            EntityReference item = fManager.GetRelatedReference<T>(relationShipName, targetRoleName);
            Tuple<string, string, EntityReference> value = Tuple.Create<string, string, EntityReference>(relationShipName, targetRoleName, item);
            fList.Add(value);
            // Dictionary.Add throws on a repeated relationship name, so each name can be
            // registered only once.
            fDictionary.Add(relationShipName, value);
        }

        public EntityReference<T> GetReference<T>(string relationShipName) where T : class
        {
            Tuple<string, string, EntityReference> item;
            if (fDictionary.TryGetValue(relationShipName, out item))
                return item.Item3 as EntityReference<T>;
            else
                return null;
        }

        public void SetReference<T>(string relationShipName, EntityReference<T> value) where T : class
        {
            Tuple<string, string, EntityReference> item;
            if (fDictionary.TryGetValue(relationShipName, out item))
            {
                // Unregistered names are ignored. A registered name is re-initialized in the
                // manager using the stored relationship and role names.
                fManager.InitializeRelatedReference<T>(item.Item1, item.Item2, value);
                Tuple<string, string, EntityReference> newItem = Tuple.Create<string, string, EntityReference>(item.Item1, item.Item2, value);
                // IndexOf finds the stored tuple so that the replacement keeps its place in
                // enumeration order.
                fList[fList.IndexOf(item)] = newItem;
                fDictionary[relationShipName] = newItem;
            }
        }

        public void LoadData()
        {
            foreach (var item in fList)
            {
                EntityReference reference = item.Item3;
                // Only references that are not yet loaded are queried, so calling LoadData
                // repeatedly loads each reference once.
                if (!reference.IsLoaded)
                    reference.Load();
            }
        }

        private readonly WcfServerObject fParent;
        private readonly RelationshipManager fManager;
        private readonly List<Tuple<string, string, EntityReference>> fList;
        private readonly Dictionary<string, Tuple<string, string, EntityReference>> fDictionary;

    }
}
