/*
 * Builds a run's track from designer-configured section groups and keeps it moving as the player
 * advances. On enable, groups and sections are initialised and the groups are sorted by
 * difficulty. PreInit then picks the default or the tutorial groups and fills an ordered queue of
 * game sections plus a queue of rest sections that sit between them, placing the first sections
 * end to end. Each call to TrackSectionEnter updates the distance totals, raises events and moves
 * pooled objects forward, and, depending on Mode, places further sections. TrackSectionGroup hands
 * out sections and counts uses per section ID so that per-section limits and single-use rules
 * hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// <para>TrackBuilder class.</para>
/// <para>Class that generates a random game track or tutorial track based on track sections in a prefab.</para>
/// <para>Extends this class by adding sections to the lists in the prefab, to create different tracks in-game.</para>
/// <para>When modifying TrackSections, keep in mind that the default orientation of all track sections</para>
/// <para>should follow these rules: Default rotation: 0,0,0 + Up for the Y-axis.</para>
/// <para>Keeping sections in this form will make it much easier to stitch them together.</para>
/// </summary>
public class TrackBuilder : FoxBase, IAdvancedResetable
{
    /// <summary>
    /// Looks up the scene's TrackBuilder through GetObject on first access and caches it; OnDisable
    /// clears the cache, so the next access looks it up again.
    /// </summary>
    public static TrackBuilder Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<TrackBuilder>();
            }

            return _Current;
        }
    }

    /// <summary>
    /// Game (non-rest) section the player is in; before any section is entered it holds the first
    /// queued game section, set in GenerateGameSectionStructure.
    /// </summary>
    public TrackSection CurrentGameSection { get; set; }

    /// <summary>
    /// Last entered section of either kind; TrackSectionEnter ignores a repeated report of it.
    /// </summary>
    public TrackSection CurrentSection { get; set; }

    public TrackSection CurrentRestSection { get; set; }

    /// <summary>
    /// Number of game sections a default track aims for; groups with no MaxCount share whatever the
    /// fixed MaxCounts leave over.
    /// </summary>
    public int WantedSectionCount = 10;

    /// <summary>
    /// Random and Unique place a few sections up front and more as sections are entered;
    /// UniqueAndPrePlaced places the whole course during generation. Any mode but Random makes
    /// groups single-use in OnEnable.
    /// </summary>
    public TrackGenerationMode Mode;

    /// <summary>
    /// Random picks one rest section per game section with repeats allowed; any other value picks
    /// distinct rest sections, one fewer than the non-End game sections.
    /// </summary>
    public TrackGenerationMode RestSectionMode;

    public List<TrackSectionGroup> SectionGroups;

    public bool IsDebugBuilder;

    /// <summary>
    /// First unlimited group; it receives the remainder left when spare sections don't divide
    /// evenly. It is cleared in ResetGame so the next generation picks it again.
    /// </summary>
    TrackSectionGroup FillUpGroup { get; set; }

    /// <summary>
    /// Last section of either kind placed in the world; the next game section is aligned to its
    /// end.
    /// </summary>
    TrackSection LastPlacedSection { get; set; }

    /// <summary>
    /// Random mode compares this with the queue head to tell whether the upcoming game section has
    /// already been placed.
    /// </summary>
    TrackSection LastPlacedGameSection { get; set; }

    /// <summary>
    /// Sum of every game section length except End sections, plus every rest section length;
    /// PreInit zeroes it and PrepareAndGenerate accumulates it.
    /// </summary>
    public float TotalTrackLength { get; set; }

    public float StaticDistanceTravelled { get; set; }

    /// <summary>
    /// Distance covered inside the current section: PathFinder's total minus the lengths of all
    /// passed sections.
    /// </summary>
    public float DistanceTravelledInSection
    {
        get
        {
            return PathFinder.Current.TotalDistance - StaticDistanceTravelled;
        }
    }

    /// <summary>
    /// Example: track length 200, distance 50 and UnitMultiplier 2 give a ratio of 0.75 and 0.75 ×
    /// 400 = 300 remaining units.
    /// </summary>
    public int RemainingDistance
    {
        get
        {
            var remainingRatio = 1 - (PathFinder.Current.TotalDistance / TotalTrackLength);
            return Mathf.RoundToInt(remainingRatio * (GameManager.Current.UnitMultiplier * TotalTrackLength));
        }
    }

    /// <summary>
    /// Amount of times the track has been regenerated.
    /// </summary>
    public int TracksGenerated { get; set; }

    /// <summary>
    /// Game sections not yet placed, in track order; PlaceNextGameSection consumes them.
    /// </summary>
    Queue<TrackSection> TrackQueue { get; set; }

    /// <summary>
    /// Complete ordered game sections, copied from the queue before any placement; used for
    /// lookups, indexing and resets.
    /// </summary>
    List<TrackSection> TrackStructure { get; set; }

    /// <summary>
    /// Rest sections not yet placed; prepared placement in UniqueAndPrePlaced mode empties it, and
    /// it is then refilled from RestSectionStructure.
    /// </summary>
    Queue<TrackSection> RestSectionQueue { get; set; }

    /// <summary>
    /// Fixed rest order; entry i is indexed right after game section i.
    /// </summary>
    List<TrackSection> RestSectionStructure { get; set; }

    int LastSectionID { get; set; }

    private static TrackBuilder _Current;



    public delegate void TrackSectionHandler(TrackSection section);

    /// <summary>
    /// Raised with the entered section after pooled objects have moved and before the distance
    /// totals are updated.
    /// </summary>
    public event TrackSectionHandler TrackSectionEntered;

    /// <summary>
    /// Raised with the section being left, only while a game section is current.
    /// </summary>
    public event TrackSectionHandler TrackSectionPassed;

    #region Hidden fields

    /// <summary>
    /// Direction of the last curved or sloped rest section picked; the pickers avoid repeating it
    /// so bends and slopes tend to alternate. Nothing in the reset methods clears these.
    /// </summary>
    TrackSectionHorizontalDirection LastHorDir;
    TrackSectionVerticalDirection LastVertDir;

    #endregion



    /// <summary>
    /// Mode is read at enable time to choose single-use groups. Sorting goes through CompareTo, so
    /// groups end up in ascending Difficulty, which sets the order in which their sections enter
    /// the track.
    /// </summary>
    private void OnEnable()
    {
        foreach (var group in SectionGroups)
        {
            bool initUnique = Mode != TrackGenerationMode.Random;
            group.Init(initUnique);

            foreach (var section in group.Sections)
            {
                section.Init();
            }
        }

        SectionGroups.Sort();
    }

    public void GenerateGameTrack()
    {
        // Default groups form the track in sorted order; if several rest groups exist, the last
        // one found is used.
        var groups = new List<TrackSectionGroup>();
        TrackSectionGroup restSectionGroup = null;

        foreach (var group in SectionGroups)
        {
            if (group.Type == TrackSectionGroupType.Default)
            {
                groups.Add(group);
            }
            else if (group.Type == TrackSectionGroupType.RestSections)
            {
                restSectionGroup = group;
            }
        }

        PrepareAndGenerate(groups, restSectionGroup, WantedSectionCount);
    }

    public void GenerateTutorialTrack()
    {
        // A tutorial track has exactly as many game sections as the tutorial group holds; if there
        // are several, the last TutorialSections group found sets that count.
        var groups = new List<TrackSectionGroup>();
        TrackSectionGroup restSectionGroup = null;
        TrackSectionGroup tutorialGroup = null;

        foreach (var group in SectionGroups)
        {
            if (group.Type == TrackSectionGroupType.TutorialSections)
            {
                tutorialGroup = group;
                groups.Add(group);
            }
            else if (group.Type == TrackSectionGroupType.TutorialRestSections)
            {
                restSectionGroup = group;
            }
        }

        PrepareAndGenerate(groups, restSectionGroup, tutorialGroup.Sections.Count);
    }

    /// <summary>
    /// Rest generation reads TrackStructure, so the game structure must be built first; placement,
    /// totals and indexing then follow in that order.
    /// </summary>
    private void PrepareAndGenerate(List<TrackSectionGroup> gameSectionGroups, TrackSectionGroup restSectionGroup, int wantedCount)
    {
        TracksGenerated++;

        GenerateGameSectionStructure(gameSectionGroups, wantedCount);
        GenerateRestSectionStructure(restSectionGroup);

        switch (Mode)
        {
            case TrackGenerationMode.Unique:
            case TrackGenerationMode.Random:
                // Places game, rest, game, so two game sections and one rest section stand ready
                // before the player moves; TrackSectionEnter places the rest.
                PlaceNextGameSection();
                PlaceRestSection(CurrentGameSection);
                PlaceNextGameSection();
                break;
            case TrackGenerationMode.UniqueAndPrePlaced:
                // Stopping at one remaining section places every game section but the last with a
                // rest section after each non-End one, then the last game section, which gets no
                // trailing rest.
                while (TrackQueue.Count > 1)
                {
                    PlaceNextGameSection();
                    if (LastPlacedGameSection.Level != TrackSection.TrackSectionLevel.End && RestSectionQueue.Count > 0)
                    {
                        PlaceRestSection(LastPlacedSection);
                    }
                }
                PlaceNextGameSection();
                // The prepared placement emptied the rest queue, so it is refilled; in Random rest
                // mode the first rest section is then placed again after the first game section.
                RestSectionQueue = new Queue<TrackSection>(RestSectionStructure);

                if (RestSectionMode == TrackGenerationMode.Random)
                {
                    PlaceRestSection(CurrentGameSection);
                }

                if (RestSectionStructure.Count > 0)
                {
                    // In this mode sections are placed hidden, so the first rest section is shown
                    // here and its pooled objects placed with false.
                    RestSectionStructure[0].Show();
                    RestSectionStructure[0].PlacePoolObjects(false);
                }
                break;
        }

        // End sections count toward the available power cells but not toward TotalTrackLength.
        foreach (var section in TrackStructure)
        {
            PowerCellManager.TotalPowerCellsAvailable += section.NumberOfPowerCells;

            if (section.Level != TrackSection.TrackSectionLevel.End)
            {
                TotalTrackLength += (section.SectionLength);
            }
        }

        foreach (var restSection in RestSectionStructure)
        {
            PowerCellManager.TotalPowerCellsAvailable += restSection.NumberOfPowerCells;

            TotalTrackLength += (restSection.SectionLength);
        }

        // Both counters start at -1 and pass by ref, so SetupIndexing keeps numbering;
        // interleaving game i with rest i numbers sections in the order the player meets them.
        int sectionIndex = -1;
        int powerCellIndex = -1;

        for (int i = 0; i < TrackStructure.Count; i++)
        {
            TrackStructure[i].SetupIndexing(ref sectionIndex, ref powerCellIndex);

            if (i < RestSectionStructure.Count)
            {
                RestSectionStructure[i].SetupIndexing(ref sectionIndex, ref powerCellIndex);
            }
        }
    }

    public List<TrackSection> EnteredSections { get; set; }

    public List<TrackSection> EnteredRestSections { get; set; }

    /// <summary>
    /// Section after CurrentGameSection in TrackStructure, or null when none is current or it is
    /// the last one.
    /// </summary>
    TrackSection NextGameSection
    {
        get
        {
            if (CurrentGameSection == null)
            {
                return null;
            }

            int index = TrackStructure.IndexOf(CurrentGameSection) + 1;

            if (index < TrackStructure.Count)
            {
                return TrackStructure[index];
            }

            return null;
        }
    }

    /// <summary>
    /// Null without rest sections; the first rest section until one has been entered; otherwise the
    /// following one, or null past the end.
    /// </summary>
    TrackSection NextRestSection
    {
        get
        {
            if (CurrentRestSection == null && RestSectionStructure.Count == 0)
            {
                return null;
            }

            if (CurrentRestSection == null)
            {
                return RestSectionStructure[0];
            }

            int index = RestSectionStructure.IndexOf(CurrentRestSection) + 1;

            if (index < RestSectionStructure.Count)
            {
                return RestSectionStructure[index];
            }

            return null;
        }
    }

    /// <summary>
    /// Called for each section reached. The order is: passed event, pooled object hand-off, entered
    /// event, distance update, current pointers, then mode-specific placement.
    /// </summary>
    public void TrackSectionEnter(TrackSection enteredSection)
    {
        // Repeated reports of the same section return early, so each section's length is added
        // only once.
        if (CurrentSection == enteredSection)
        {
            return;
        }

        if (enteredSection == null)
        {
            return;
        }

        // Uses Unity's object truth test, which is false for an unassigned or destroyed section.
        if (CurrentGameSection && TrackSectionPassed != null)
        {
            TrackSectionPassed(CurrentSection);
        }

        // Entering a rest section returns the game section's pooled objects and gives them to the
        // next game section; entering a game section does the same for rest sections.
        // NextRestSection is read before CurrentRestSection changes.
        if (enteredSection.IsBetweenSection)
        {
            if (CurrentGameSection != null)
            {
                CurrentGameSection.RestorePoolObjects();

                if (NextGameSection != null)
                {
                    NextGameSection.PlacePoolObjects(true);
                }
            }
        }
        else
        {
            if (CurrentRestSection != null)
            {
                CurrentRestSection.RestorePoolObjects();
            }

            if (NextRestSection != null)
            {
                NextRestSection.PlacePoolObjects(true);
            }
        }

        if (TrackSectionEntered != null)
        {
            TrackSectionEntered(enteredSection);
        }

        // Example: leaving a section 30 long after 60 already passed sets the total to 90, and
        // PathFinder's distance is snapped to 90.
        if (CurrentSection)
        {
            // In order to prevent floating point imprecision, 
            // we store the travelled distance in sections as a constant number
            StaticDistanceTravelled += CurrentSection.SectionLength;
        }

        PathFinder.Current.TotalDistance = StaticDistanceTravelled;
        CurrentSection = enteredSection;

        if (!enteredSection.IsBetweenSection)
        {
            EnteredSections.Add(enteredSection);
            CurrentGameSection = enteredSection;

            // Pooled objects go out one section early around End sections: when the game section
            // before an End is entered, and when an End is entered and another game section
            // follows.
            if (NextGameSection != null && NextGameSection.Level == TrackSection.TrackSectionLevel.End)
            {
                NextGameSection.PlacePoolObjects(true);
            }
            else if (CurrentGameSection.Level == TrackSection.TrackSectionLevel.End && NextGameSection != null)
            {
                NextGameSection.PlacePoolObjects(true);
            }
        }
        else
        {
            EnteredRestSections.Add(enteredSection);
            CurrentRestSection = enteredSection;

            // Only Random mode acts on entering a rest section; the other modes return here and
            // place sections only on game-section entry.
            if (Mode != TrackGenerationMode.Random)
            {
                return;
            }

            // Hides the game section just left unless it is still at the queue head waiting to be
            // placed again.
            if (TrackQueue.Count == 0 || TrackQueue.Peek() != CurrentGameSection)
            {
                CurrentGameSection.Hide();
            }
        }

        TrackSection checkSection = null;

        switch (Mode)
        {
            case TrackGenerationMode.Random:

                // In Random mode a group may hand out the same object again; when the queue head
                // is the section currently in use, it is placed only once the player enters the
                // rest section, and entering the game section places just a rest after it.
                if (TrackQueue.Count > 0)
                {
                    checkSection = TrackQueue.Peek();
                }

                if (checkSection == LastPlacedGameSection && checkSection == CurrentGameSection)
                {
                    if (enteredSection.IsBetweenSection)
                    {
                        PlaceNextGameSection();
                    }
                    else
                    {
                        PlaceRestSection(CurrentGameSection);
                    }
                }
                else if (!enteredSection.IsBetweenSection && TrackQueue.Count > 0)
                {
                    PlaceRestSection(CurrentGameSection);
                    PlaceNextGameSection();
                }

                break;
            case TrackGenerationMode.Unique:
                // Unique mode reaches this only on game-section entry, so each one adds a rest
                // section after itself.
                PlaceRestSection(CurrentGameSection);

                // As in Random mode, a course whose sections are all placed places no more.
                if (TrackQueue.Count > 0)
                {
                    PlaceNextGameSection();
                }
                break;
            case TrackGenerationMode.UniqueAndPrePlaced:
                // Only game-section entries reach this, since rest entries returned earlier;
                // entering game section i shows game section i+1 and rest section i+1, both placed
                // during generation.
                int index = TrackStructure.IndexOf(enteredSection);
                index++;

                if (index < TrackStructure.Count)
                {
                    TrackStructure[index].Show();
                }

                if (RestSectionMode != TrackGenerationMode.UniqueAndPrePlaced)
                {
                    PlaceRestSection(CurrentGameSection);
                }

                if (index < RestSectionStructure.Count)
                {
                    RestSectionStructure[index].Show();
                }
                break;
        }
    }

    /// <summary>
    /// Queue.Dequeue throws InvalidOperationException when no rest sections remain.
    /// </summary>
    void PlaceRestSection(TrackSection alignSection)
    {
        var sectionToPlace = RestSectionQueue.Dequeue();
        PlaceTrackSection(sectionToPlace, alignSection);
    }

    /// <summary>
    /// A game section always chains after whatever was placed last, game or rest.
    /// </summary>
    void PlaceNextGameSection()
    {
        var sectionToPlace = TrackQueue.Dequeue();
        PlaceTrackSection(sectionToPlace, LastPlacedSection);
    }

    /// <summary>
    /// Example: wantedCount 11 with one group of MaxCount 4 and two unlimited groups gives secCount
    /// 7, 3 per unlimited group and a remainder of 1 for FillUpGroup. Groups without sections are
    /// ignored.
    /// </summary>
    void GenerateGameSectionStructure(List<TrackSectionGroup> groups, int wantedCount)
    {
        TrackQueue = new Queue<TrackSection>();
        TrackSection nextSection;

        int numberOfUnlimitedGroups = 0;
        int definedGroupCount = 0;

        foreach (var group in groups)
        {
            if (group.MaxCount <= 0 && group.Sections.Count > 0)
            {
                numberOfUnlimitedGroups++;
            }
            else if (group.Sections.Count > 0)
            {
                definedGroupCount += group.MaxCount;
            }
        }

        int secCount = wantedCount - definedGroupCount;
        // secCount / numberOfUnlimitedGroups is integer division, so the quotient is already
        // truncated: 7 / 2 gives 3.
        int countPerUnlimitedGroup = numberOfUnlimitedGroups > 0 ? Mathf.RoundToInt(secCount / numberOfUnlimitedGroups) : 0; // max per group
        int divRest = numberOfUnlimitedGroups > 0 ? secCount % numberOfUnlimitedGroups : 0;
        int sectionCount = divRest;

        foreach (var group in groups)
        {
            // The first group in sorted order with MaxCount <= 0 becomes FillUpGroup.
            if (group.MaxCount <= 0 && FillUpGroup == null)
            {
                FillUpGroup = group;
                break;
            }
        }

        // Walking groups in sorted order runs the queue from easiest to hardest; the remainder
        // sections come ahead of the fill-up group's regular share.
        foreach (var group in groups)
        {
            if (group.Sections.Count == 0)
            {
                continue;
            }

            if (group == FillUpGroup)
            {
                for (int i = 0; i < divRest; i++)
                {
                    if (FillUpGroup.GetNextSection(out nextSection))
                    {
                        TrackQueue.Enqueue(nextSection);
                    }

                    sectionCount++;
                }
            }

            int generatedCount = 0;
            bool conditionReached = false;
            int maxAmount = group.MaxCount > 0 ? group.MaxCount : countPerUnlimitedGroup;

            // A group that runs out of available sections logs a warning and contributes fewer, so
            // the track can be shorter than wantedCount.
            while (generatedCount < maxAmount && !conditionReached)
            {
                if (group.GetNextSection(out nextSection))
                {
                    TrackQueue.Enqueue(nextSection);
                }
                else
                {
                    Debug.LogWarning("Track generation not sufficient for group: " + group.Name + "\nSections generated: " + generatedCount);
                    break;
                }

                generatedCount++;
                sectionCount++;
            }
        }

        // Copied before any Dequeue; Peek throws if no section was queued.
        TrackStructure = new List<TrackSection>(TrackQueue);
        CurrentGameSection = TrackQueue.Peek();
    }

    /// <summary>
    /// Only rest sections whose MaxCount is -1 are candidates; a group with no sections throws.
    /// </summary>
    void GenerateRestSectionStructure(TrackSectionGroup group)
    {
        if (group.Sections.Count == 0)
        {
            throw new Exception("No rest sections added in trackbuilder");
        }

        List<TrackSection> available = group.Sections.FindAll(item => item.MaxCount == -1);

        RestSectionQueue = new Queue<TrackSection>();
        switch (RestSectionMode)
        {
            case TrackGenerationMode.Random:
                GenerateRandomRestSectionStructure(available);
                break;
            default:
                GenerateUniqueRestSectionStructure(available);
                break;
        }

        RestSectionStructure = new List<TrackSection>(RestSectionQueue);
    }

    /// <summary>
    /// One rest section between each pair of consecutive non-End game sections: 10 game sections
    /// including one End give 9 non-End and 8 rest sections. Each pick is removed from available,
    /// so none repeats.
    /// </summary>
    void GenerateUniqueRestSectionStructure(List<TrackSection> available)
    {
        // amount = amount of tiles - end tiles - 1
        int count = 0;

        foreach (var section in TrackStructure)
        {
            if (section.Level != TrackSection.TrackSectionLevel.End)
            {
                count++;
            }
        }

        int restCount = count - 1;

        if (available.Count < restCount)
        {
            throw new Exception("Available rest sections not sufficient");
        }

        int tries = 0;

        // Each round draws up to about 150 random candidates looking for one whose bend or slope
        // differs from the last, then keeps the last draw anyway; with one candidate left the loop
        // takes it at once. More than 300 rounds throws.
        while (RestSectionQueue.Count < restCount)
        {
            tries++;
            if (tries > 300)
            {
                throw new Exception("Failed to generate unique rest structure");
            }

            int getTries = 0;
            bool restrictedHorDirection, restrictedVertDirection;
            TrackSection section = null;

            do
            {
                if (getTries > 150)
                {
                    if (Application.isEditor)
                    {
                        Debug.LogWarning("Failed to find a curved/elevated track opposite to the last direction.");
                    }

                    break;
                }

                getTries++;
                section = available[Random.Range(0, available.Count)];

                restrictedHorDirection = section.IsNonStraight && section.HorizontalDirection == LastHorDir;
                restrictedVertDirection = section.IsNonFlat && section.VerticalDirection == LastVertDir;
            }
            while ((RestSectionQueue.Contains(section) || restrictedHorDirection || restrictedVertDirection) && available.Count > 1);

            RestSectionQueue.Enqueue(section);
            available.Remove(section);

            if (section.IsNonFlat)
            {
                LastVertDir = section.VerticalDirection;
            }

            if (section.IsNonStraight)
            {
                LastHorDir = section.HorizontalDirection;
            }
        }
    }

    /// <summary>
    /// One rest section per game section. Repeats are allowed, but with more than one candidate the
    /// same index is never drawn twice in a row unless the 150-try cap is hit; with one candidate
    /// index 0 is used every time.
    /// </summary>
    void GenerateRandomRestSectionStructure(List<TrackSection> available)
    {
        int lastPick = -1;
        for (int i = 0; i < TrackStructure.Count; i++)
        {
            int random = 0;
            if (available.Count > 1)
            {
                int getTries = 0;
                bool restrictedHorDirection, restrictedVertDirection;

                do
                {
                    if (getTries > 150)
                    {
                        if (Application.isEditor)
                        {
                            Debug.LogWarning("Failed to find a curved/elevated track opposite to the last direction.");
                        }

                        break;
                    }

                    getTries++;
                    random = Random.Range(0, available.Count);

                    var nextSection = available[random];

                    restrictedHorDirection = nextSection.IsNonStraight && nextSection.HorizontalDirection == LastHorDir;
                    restrictedVertDirection = nextSection.IsNonFlat && nextSection.VerticalDirection == LastVertDir;
                }
                while (random == lastPick || restrictedHorDirection || restrictedVertDirection);
            }

            lastPick = random;

            var section = available[random];

            if (section.IsNonFlat)
            {
                LastVertDir = section.VerticalDirection;
            }

            if (section.IsNonStraight)
            {
                LastHorDir = section.HorizontalDirection;
            }

            RestSectionQueue.Enqueue(section);
        }
    }

    /// <summary>
    /// The new start lands on the previous section's end: that end's position minus the new
    /// section's PivotOffset turned into the end's local frame, with the end's rotation copied.
    /// This relies on sections authored at zero rotation with Y up. The first section goes to the
    /// origin.
    /// </summary>
    void PlaceTrackSection(TrackSection sectionToPlace, TrackSection lastSection)
    {
        if (lastSection != null)
        {
            var nextSectionPos = lastSection.SectionEnd.position - lastSection.SectionEnd.TransformDirection(sectionToPlace.PivotOffset); // nextSectionPos refers to the position of the nextSection its Start (relative to the lastSection)
            var nextSectionRot = lastSection.SectionEnd.rotation;
            sectionToPlace.Place(nextSectionPos, nextSectionRot);
        }
        else
        {
            sectionToPlace.Place(Vector3.zero, Quaternion.identity);
        }

        // UniqueAndPrePlaced places sections hidden; TrackSectionEnter shows them one section
        // ahead.
        if (Mode != TrackGenerationMode.UniqueAndPrePlaced)
        {
            sectionToPlace.Show();
        }

        LastPlacedSection = sectionToPlace;

        if (!sectionToPlace.IsBetweenSection)
        {
            LastPlacedGameSection = sectionToPlace;
        }
    }

    /// <summary>
    /// Stores the count and the mode's name; ReadFromPrefs uses the current values as defaults, and
    /// Enum.Parse throws if the stored string names no mode.
    /// </summary>
    public void SaveToPrefs()
    {
        PlayerPrefs.SetInt("TrackBuilder_SectionCount", WantedSectionCount);
        PlayerPrefs.SetString("TrackBuilder_Mode", Mode.ToString());
    }

    public void ReadFromPrefs()
    {
        WantedSectionCount = PlayerPrefs.GetInt("TrackBuilder_SectionCount", WantedSectionCount);
        Mode = (TrackGenerationMode)Enum.Parse(typeof(TrackGenerationMode), PlayerPrefs.GetString("TrackBuilder_Mode", Mode.ToString()));
    }

    #region IResettable members

    /// <summary>
    /// Creates the default pool if configured, clears per-run pointers and lists, then generates
    /// the tutorial or default track.
    /// </summary>
    public void PreInit()
    {
        if (PoolManager.Current.CreatePoolOnFirstGame && !PoolManager.DefaultPoolCreated)
        {
            PoolManager.CreateDefaultPool();
        }

        CurrentGameSection = null;
        CurrentRestSection = null;
        CurrentSection = null;
        EnteredSections = new List<TrackSection>();
        EnteredRestSections = new List<TrackSection>();
        TotalTrackLength = 0f;

        if (TutorialManager.IsActive)
        {
            GenerateTutorialTrack();
        }
        else
        {
            GenerateGameTrack();
        }

        // The run starts on the first game section; PathFinder reports each section entered after it.
        CurrentSection = CurrentGameSection;
    }

    /// <summary>
    /// Only the passed-distance total is cleared; PreInit leaves it untouched.
    /// </summary>
    public void InitializeGame()
    {
        StaticDistanceTravelled = 0f;
    }

    public void PostInit()
    {

    }

    /// <summary>
    /// Part of the reset sequence: PreReset notifies every section from the last generation,
    /// ResetGame clears placement pointers and group counters, and PostReset resets each section.
    /// </summary>
    public void PreReset()
    {
        foreach (var section in TrackStructure)
        {
            section.PreResetGame();
        }

        foreach (var section in RestSectionStructure)
        {
            section.PreResetGame();
        }
    }

    public void ResetGame()
    {
        // With LastPlacedSection null, the next generation's first section goes to the origin.
        LastPlacedGameSection = LastPlacedSection = null;
        FillUpGroup = null;

        foreach (var group in SectionGroups)
        {
            group.ResetGame();
        }
    }

    public void PostReset()
    {
        foreach (var section in TrackStructure)
        {
            section.ResetGame();
        }

        foreach (var section in RestSectionStructure)
        {
            section.ResetGame();
        }
    }

    public void InitResurrection(Vector3 position)
    {
    }

    public void EndResurrection()
    {
    }

    #endregion

    void OnDisable()
    {
        _Current = null;
    }

    public enum TrackGenerationMode
    {
        Random,
        Unique,
        UniqueAndPrePlaced
    }
}

/// <summary>
/// Serializable so groups can be edited in the inspector; sortable by Difficulty.
/// </summary>
[Serializable]
public class TrackSectionGroup : IComparable
{
    public enum TrackGroupGenerationMode
    {
        Linear,
        Random
    }

    public string Name;

    public TrackSectionGroupType Type;

    public List<TrackSection.TrackSectionLevel> Levels;

    public List<TrackSection> Sections;

    public int Difficulty;

    /// <summary>
    /// MaxCount &lt;= 0 marks an unlimited group, which shares the spare section count.
    /// </summary>
    public int MaxCount = -1;

    /// <summary>
    /// Linear always takes the first available section in list order; Random picks uniformly.
    /// </summary>
    public TrackGroupGenerationMode GenerationMode = TrackGroupGenerationMode.Random;

    /// <summary>
    /// Times each section ID has been handed out since Init or ResetGame.
    /// </summary>
    Dictionary<int, int> SectionCountPerType { get; set; }

    /// <summary>
    /// A section qualifies while its MaxCount is -1 or its use count is below MaxCount; single-use
    /// groups also drop sections already placed or handed out.
    /// </summary>
    List<TrackSection> AvailableSections
    {
        get
        {
            var sections = new List<TrackSection>();

            foreach (var section in Sections)
            {
                if (SingleSectionOnly && section.IsPlaced)
                {
                    continue;
                }

                int count;
                SectionCountPerType.TryGetValue(section.ID, out count);

                if (section.MaxCount == -1 || count < section.MaxCount)
                {
                    sections.Add(section);
                }
            }

            // filter out unique used sections if needed
            if (SingleSectionOnly)
            {
                foreach (var section in UsedSections)
                {
                    sections.Remove(section);
                }
            }

            return sections;
        }
    }

    /// <summary>
    /// Every section whose ID has been handed out at least once.
    /// </summary>
    List<TrackSection> UsedSections
    {
        get
        {
            var sections = new List<TrackSection>();

            foreach(var section in Sections)
            {
                if (SectionCountPerType.ContainsKey(section.ID))
                {
                    sections.Add(section);
                }
            }

            return sections;
        }
    }

    bool SingleSectionOnly { get; set; }

    int LastSectionID { get; set; }

    public void Init(bool unique)
    {
        SectionCountPerType = new Dictionary<int, int>();
        SingleSectionOnly = unique;
    }

    /// <summary>
    /// Returns false with a null section when nothing qualifies; otherwise counts the use and marks
    /// the section placed. Example: a Linear group that is not single-use, whose first section has
    /// MaxCount 2, returns that section twice and then moves to the next.
    /// </summary>
    public bool GetNextSection(out TrackSection section)
    {
        section = null;

        var availableSections = AvailableSections;

        if (availableSections.Count == 0)
        {
            return false;
        }

        switch (GenerationMode)
        {
            case TrackGroupGenerationMode.Linear:
                section = availableSections[0];
                break;
            case TrackGroupGenerationMode.Random:
                section = availableSections[Random.Range(0, availableSections.Count)];
                break;
        }

        int id = section.ID;
        int count;

        SectionCountPerType.TryGetValue(id, out count);
        SectionCountPerType[id] = count + 1;
        section.IsPlaced = true;

        LastSectionID = section.ID;

        return true;
    }

    /// <summary>
    /// Orders by ascending Difficulty; a non-group argument throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        var sg = (TrackSectionGroup)obj;
        return Difficulty.CompareTo(sg.Difficulty);
    }

    /// <summary>
    /// Clears usage counts; sections' IsPlaced flags are left as they are here.
    /// </summary>
    public void ResetGame()
    {
        SectionCountPerType = new Dictionary<int, int>();
        LastSectionID = -1;
    }
}
