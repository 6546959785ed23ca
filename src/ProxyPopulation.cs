using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering;



using PerformaceControllers;
	/// <summary>
	/// Script to optimize crowds placed on meshes
	/// </summary>
	[ExecuteInEditMode]
	public class ProxyPopulation : PerformaceController
	{
		
		//is the seed used for rand
		public int seed = 943;
		
		private List<GameObject> population;
		private List<bool> active;

		//count of GameObject in priority list
		public int populationCount = -1;

		private float _lastprecent = -1f;
		
		//used to edit in inspector
		[Range(0, 100)]
		public float precent = 50;

		/// <summary>
		/// GetPopulation must run first, since both branches index the population lists. In edit
		/// mode every crowd member is hidden instead of following a quality level.
		/// </summary>
		protected override void Awake()
		{
			GetPopulation();
			
			if (Application.isPlaying)
			{
				base.Awake();
			}
			else
			{
				CroppAllPopulation();
			}
	        
		}

		/// <summary>
		/// Sets the crowd percentage from the quality level and hides everyone. Update sees the new
		/// percentage and re-crops on the next frame.
		/// </summary>
		protected override void SetupQualityLevel()
		{
			base.SetupQualityLevel();
			
			switch (qSettings)
			{

				case Settings.GFXSettings.Quality.AUTO:
					precent = 50;
					break;
				case Settings.GFXSettings.Quality.LOW:
					precent = 5;
					break;
				case Settings.GFXSettings.Quality.MID:
					precent = 50;
					break;
				case Settings.GFXSettings.Quality.HGIH:
					precent = 85;
					break;
				case Settings.GFXSettings.Quality.ULTRA:
					precent = 100;
					break;
				default:
					break;
			}
			CroppAllPopulation();
		}
		
       

		private void OnValidate()
		{
			if (gameObject.activeInHierarchy)
			{
				//do it in inspector 

				Awake();
	            CropPopulation();
			}
		}

		/// <summary>
		/// is function generate next ranf Rand value via LCG.
		/// </summary>
		/// <param name="seed">is just seed number used to generate</param>
		/// <returns>return randomized number</returns>
	    public int Rand(int seed)
	    {
	        // One LCG step; the int multiply wraps silently on overflow. Nothing in this class
	        // calls it.
	        seed = (1103515245 * seed + 12345);
	        return seed;
	    }
	    

	
	    //collect all children as population
	    public void GetPopulation()
	    {
	        population = new List<GameObject>();
	        active = new List<bool>();
	        populationCount = transform.childCount;
	        for (int i = 0; i < populationCount; i++)
	        {
	            population.Add(transform.GetChild(i).gameObject);
	            active.Add(true);
	        }
	    }

	   //hide every member of the crowd
	    private void CroppAllPopulation()
	    {
	        for (int i = 0; i < populationCount; i++)
	        {
	            active[i] = false;
	        }
	        CropFromActiveList();
	    }

	    /// <summary>
	    /// cropt the population
	    /// </summary>
	    private void CropPopulation()
	    {
	        for (int i = 0; i < populationCount; i++)
	        {
	            active[i] = false;
	        }

	        //random to generate random value from 0 to 1 float 
	        Random.State previousState = Random.state;
	        Random.InitState(seed);
	        for (int i = 0; i < populationCount; i++)
	        {
	            // Each member shows with a probability of precent/100; at 50, about half are
	            // visible.
	            active[i] = Random.value < precent / 100;
	        }

	        Random.state = previousState;

	        CropFromActiveList();
	        _lastprecent = precent;
	    }

	    //show or hide the GO from runtime list 
	    private void CropFromActiveList()
	    {
	        for (int i = 0; i < populationCount; i++)
	        {
	            population[i].gameObject.SetActive(active[i]);
	        }
	    }
	    
	    //init if cropt
	    void Start()
	    {
	        CropPopulation();
	    }
	    
	    /// <summary>
	    /// is function to change thje precent
	    /// </summary>
	    void Update()
	    {
	        
	        // Re-crops only when the percentage has changed since the last crop.
	        if(_lastprecent!= precent)
	            CropPopulation();
	    }
}
