/*
 * Spawns the fixed set of character objects on first access and looks them up by index. The
 * instance getter finds the scene's CheezeManager and runs Init once. Init creates Const.CheezeMax
 * prefabs, names them chz_001 upward, binds each one to its DataManager record and loads its
 * skeleton data by that name.
 */
using UnityEngine;

public class CheezeManager : MonoBehaviour
{
    static CheezeManager _instance;
    public static CheezeManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(CheezeManager)) as CheezeManager;
                _instance.Init();
            }
            return _instance;
        }
    }

    Cheeze[] cheezeList;
    
    void Init()
    {
        cheezeList = new Cheeze[Const.CheezeMax];
        for (int i = 0; i < cheezeList.Length; i++)
        {
            GameObject obj = Instantiate(Resources.Load("Cheeze"), new Vector3(i, -2), Quaternion.identity) as GameObject;
            // D3 pads to three digits, so i = 0 gives "chz_001". The skeleton data path, icons and
            // default names are all built from this name.
            obj.name = string.Format("chz_{0:D3}", i+1);
            obj.transform.SetParent(transform, false);
            cheezeList[i] = obj.GetComponent<Cheeze>();
            cheezeList[i].SetData(DataManager.instance.cheeze[i]);

            Spine.Unity.SkeletonAnimation spineObj = obj.GetComponent<Spine.Unity.SkeletonAnimation>();
            spineObj.skeletonDataAsset = Resources.Load<Spine.Unity.SkeletonDataAsset>(string.Format("{0}/{0}_SkeletonData", obj.name));
            spineObj.Initialize(true);
        }
    }

    public Cheeze[] GetList()
    {
        return cheezeList;
    }

    public Cheeze GetCheeze(int index)
    {
        return cheezeList[index];
    }

    /// <summary>
    /// Compares Unity instance IDs and returns -1 when the character is not in the list.
    /// </summary>
    public int GetIndexOfCheeze(Cheeze chz)
    {
        for (int i = 0; i < cheezeList.Length; i++)
        {
            if (cheezeList[i].GetInstanceID() == chz.GetInstanceID())
            {
                return i;
            }
        }
        return -1;
    }
}
