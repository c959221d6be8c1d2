/*
 * Shows the local player's name and high score. It then builds one RankItem prefab row per entry
 * of the shared RankingList inside a scroll container, filling in grade, name and score and giving
 * the first three ranks a sprite from Rank123. ScrollSize sizes the grid to the list count and
 * shifts the container down by the total row height. Start must find the container and scrollbar
 * first, because the builders return early without them.
 */
using UnityEngine;
using UnityEngine.UI;
using Project;

public class Ranking : MonoBehaviour {

    /// <summary>
    /// Found by name in Start; RankingData and DummyData do nothing while Parent is null, and
    /// ScrollSize does nothing while either is null.
    /// </summary>
    GameObject _Parent;
    GameObject _Scroll;

    public GameObject Parent
    {
        get { return _Parent; }
        set { _Parent = value; }
    }
    public GameObject Scroll
    {
        get { return _Scroll; }
        set { _Scroll = value; }
    }
    GameObject Name;
	GameObject Score;
    /// <summary>
    /// Set Ranking Image
    /// 1등,2등,3등
    /// </summary>
    public Sprite[] Rank123;

	void Start () 
	{
        Name = GameObject.Find("MyName");
		if (Name != null)
		{
            Text _Text = Name.GetComponent<Text>();
			if (_Text != null)
			{
                _Text.text = "Name : " + Project.Common.GetInstance().Name;
			}
		}
		Score = GameObject.Find("MyScore");
		if (Score != null)
		{
			Text _Text = Score.GetComponent<Text>();
			if (_Text != null)
			{
                _Text.text = "Score : " + Project.Common.GetInstance().HighScore;
			}
		}
        Parent = GameObject.Find("ScrollContents");
        Scroll = GameObject.Find("Scrollbar");

        RankingData();        
	}
    /// <summary>
    /// Save RankingData To Prefabs Instantiate
    /// </summary>
    private void RankingData()
    {
        if(Project.Common.GetInstance().RankingList.Count > 0)
        {
            if(Parent == null)
            {
                return;
            }

            // The grade shown is just list position plus one, so rows appear in whatever order
            // RankingList already holds.
            for (int i = 0; i < Project.Common.GetInstance().RankingList.Count; i++)
            {
                RankData _RankData = Project.Common.GetInstance().RankingList[i];
                // Each entry keeps a reference to its spawned row in _GO, replacing any earlier
                // one.
                _RankData._GO = (GameObject)Instantiate(Resources.Load("Prefabs/RankItem"), Vector3.zero, Quaternion.identity);
                // Passing false keeps the prefab's local layout values rather than its world
                // position, which suits a child of a layout group.
                _RankData._GO.transform.SetParent(Parent.transform, false);
                GameObject _Object = _RankData._GO;
                Transform _Transform = _Object.transform.FindChild("Grade");
                _Transform.GetComponent<Text>().text = "" + (i + 1);

                // The three branches do identical work for ranks 1 to 3; the length check stops a
                // short Rank123 array from throwing.
                if(i + 1 == 1)
                {
                    if (i < Rank123.Length)
                    {
                        if (Rank123[i] != null)
                        {
                            _Transform.transform.FindChild("Image").transform.GetComponent<Image>().sprite = Rank123[i];
                            // Sets the grade image to opaque white so the medal sprite shows in
                            // its own colours.
                            _Transform.transform.FindChild("Image").transform.GetComponent<Image>().color = new Vector4(255, 255, 255, 255);
                        }
                    }
                }
                else if (i + 1 == 2)
                {
                    if (i < Rank123.Length)
                    {
                        if (Rank123[i] != null)
                        {
                            _Transform.transform.FindChild("Image").transform.GetComponent<Image>().sprite = Rank123[i];
                            _Transform.transform.FindChild("Image").transform.GetComponent<Image>().color = new Vector4(255, 255, 255, 255);
                        }
                    }
                }
                else if (i + 1 == 3)
                {
                    if (i < Rank123.Length)
                    {
                        if (Rank123[i] != null)
                        {
                            _Transform.transform.FindChild("Image").transform.GetComponent<Image>().sprite = Rank123[i];
                            _Transform.transform.FindChild("Image").transform.GetComponent<Image>().color = new Vector4(255, 255, 255, 255);
                        }
                    }
                }
                _Transform = _Object.transform.FindChild("Name");
                _Transform.GetComponent<Text>().text = _RankData._Name;
                _Transform = _Object.transform.FindChild("Score");
                _Transform.GetComponent<Text>().text = "" + _RankData._Score;                
            }
            // Runs once, after every row exists, because it sizes the grid from the final list
            // count.
            ScrollSize();          
        }
    }
    /// <summary>
    /// 100위까지 더미 데이터
    /// </summary>
    public void DummyData()
    {
        if(Parent == null)
        {
            return;
        }
        // Creates rows Dummy1 to Dummy100, each scoring 1000, and also appends them to the shared
        // RankingList that ScrollSize counts.
        for(int i = 0; i < 100; i++)
        {
            RankData _Dummy = new RankData();
            _Dummy._GO = (GameObject)Instantiate(Resources.Load("Prefabs/RankItem"), Vector3.zero, Quaternion.identity);
            _Dummy._GO.transform.SetParent(Parent.transform, false);
            _Dummy._Name = "Dummy" + (i + 1);
            _Dummy._Score = 1000;
            GameObject _Object = _Dummy._GO;
            Transform _Transform = _Object.transform.FindChild("Grade");
            _Transform = _Object.transform.FindChild("Name");
            _Transform.GetComponent<Text>().text = _Dummy._Name;
            _Transform = _Object.transform.FindChild("Score");
            _Transform.GetComponent<Text>().text = "" + _Dummy._Score;
            Project.Common.GetInstance().RankingList.Add(_Dummy);
        }        
        ScrollSize();
    }
    /// <summary>
    /// ScrollSize Down;
    /// </summary>
    public void ScrollSize()
    {
        if(Scroll == null || Parent == null)
        {
            return;
        }
        if(Project.Common.GetInstance().RankingList.Count > 0)
        {
            Parent.GetComponent<GridLayoutGroup>().constraintCount = Project.Common.GetInstance().RankingList.Count;
            float _Height = Parent.GetComponent<GridLayoutGroup>().cellSize.y + Parent.GetComponent<GridLayoutGroup>().spacing.y;
            // Example: 20 entries with cell height 80 and vertical spacing 10 give 20 × 90 = 1800,
            // so the container's world y is set to -1800 and x is kept.
            float _Sum = _Height * Parent.GetComponent<GridLayoutGroup>().constraintCount;
            Parent.GetComponent<RectTransform>().position = new Vector3(Parent.GetComponent<RectTransform>().position.x, -_Sum, 0);    
        }
    }
}
