/*
 * Class-selection panel that redraws the chosen template's name, artwork, health, attack and block
 * every frame. ChangeModel steps through the selectable templates and writes the pick into
 * PlayerManager.instance.PlayerClassTemplate.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Unit.Player
{
    public class PlayerModelObject : MonoBehaviour
    {
        public List<PlayerModel> possibleModels {
            get 
            {
                // Templates whose asset name contains Template are excluded, and the list is
                // rebuilt on every read.
                return PlayerClassesDatabase.GetAll().Where(o => !o.name.Contains("Template")).ToList();
            }
        }
        public PlayerModel currentModel {
            get 
            {
                return PlayerManager.instance.PlayerClassTemplate;
            }
        }

        public Image artwork;
        public TextMeshProUGUI classNameTMP;
        public TextMeshProUGUI hpValueTMP;
        public TextMeshProUGUI ataValueTMP;
        public TextMeshProUGUI defValueTMP;
        public int currentId;

        private void Start() 
        {
            // IndexOf gives -1 if the current template is not in the list, and the wrapping in
            // ChangeModel then handles the next step.
            currentId = possibleModels.IndexOf(currentModel);    
        }
        private void Update() 
        {
            classNameTMP.text = currentModel.displayName;
            artwork.sprite = currentModel.Artwork;
            artwork.SetNativeSize();
            hpValueTMP.text = $"{currentModel.maxHealth}";
            ataValueTMP.text = $"{currentModel.attack}";
            defValueTMP.text = $"{currentModel.block}";
        }

        public void ChangeModel(int value)
        {
            // Wrapping jumps to an end rather than taking a modulo. With 3 models, 2 plus 1 gives
            // 0, 0 minus 1 gives 2, and 0 minus 2 also gives 2.
            currentId += value;

            if (currentId < 0)
            {
                currentId = possibleModels.Count - 1;
            }
            if (currentId > possibleModels.Count - 1)
            {
                currentId = 0;
            }
            
            PlayerManager.instance.PlayerClassTemplate = possibleModels[currentId];
        }
    }
}
