/*
 * Runs a settlement economy: farmers add grain on each harvest tick and warriors eat grain on each
 * eating tick. Once SkipCycle waves have passed, each enemy wave removes its number of warriors.
 * Each frame, Update first reads the timers' one-frame Tick flags, then advances the farmer and
 * warrior recruit countdowns, then redraws the texts. Recruiting takes two steps: a click pays at
 * once and starts a countdown, and the unit is added when the countdown ends. Harvests and battles
 * call CheckResultGame, which ends the game on loss or victory and shows the statistics.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngine : MonoBehaviour
{
    //Управление игрой
    public PauseController _pauseController;

    //Таймеры
    public ImageTimer HarvestTimer;
    public ImageTimer EatingTimer;
    public WaveTimer WaveTimer;

    //Звуки в игре
    public AudioSource RecruitWarriorSound;
    public AudioSource RecruitFarmerSound;
    public AudioSource BattleSound;
    public AudioSource VictorySound;
    public AudioSource LossSound;
    public AudioSource HarvestingSound;
    
    //Объкты UI
    public Image FarmerLoadImage;
    public Image WarriorLoadImage;
    public Image BackgroundGame;
    public GameObject EndGamePanel;
    public Button FarmerButton;
    public Button WarriorButton;
    public Text PriceFarmer;
    public Text PriceWarrior;
    public Text PriceWarriorTwo;
    public Text GoalTheGame;
    public Text DetailInfoText;
    public Text StatisticText;
    public Text CurrentWave;
    public Text EnemiesCountText;
    public Text FarmersCountText;
    public Text WarriorsCountText;
    public Text WithCountText;
    public Text ResultTextGame;

    //Параметры с инспектора unity
    //Враги
    public float VictoryCondition = 50f;
    [SerializeField]
    private float _enemiesCount = 0;
    [SerializeField]
    private int _minEnemiesCount = 1;
    [SerializeField]
    private int _maxEnemiesCount = 3;
    
    //Фермеры
    [SerializeField]
    private int _farmersCount = 0;
    /// <summary>
    /// -2 means idle. A positive value is the seconds left in a countdown. A value between -1 and 0
    /// means the countdown has just ended and the farmer is due.
    /// </summary>
    private float _farmerTimer = -2f;
    [SerializeField]
    private int _pricePerFarmer;
    [SerializeField]
    private int _bringsWithFarmer;
    [SerializeField]
    private float _timeCreateFarmer;

    //Войны
    [SerializeField]
    private float _warriorsCount = 0;
    [SerializeField]
    private int _pricePerWarrior;
    [SerializeField]
    private int _costPerWarrior;
    [SerializeField]
    private int _costFamerPerWarrior = 1;
    [SerializeField]
    private float _timeCreateWarrior;
    private float _warriorTimer = -2f;

    //Еда
    [SerializeField]
    private float _withCount = 0;

    /// <summary>
    /// Number of waves that pass before battles start; a wave fights once _currentCycle reaches
    /// this value.
    /// </summary>
    public int SkipCycle = 3;

    //Временные переменные для подсчета статистики
    private int _allWave = 0;
    private float _allWith = 0;
    private float _allWarriors = 0;
    private int _allFarmers = 0;
    private int _currentCycle = 0;
    

    private void Start()
    {
        PriceFarmer.text = _pricePerFarmer.ToString();
        PriceWarrior.text = _pricePerWarrior + "|" + _costPerWarrior + " в день";
        PriceWarriorTwo.text = _costFamerPerWarrior.ToString();

        // Seeding the totals from the inspector's starting values makes the statistics include
        // them.
        _allWarriors = _warriorsCount;
        _allFarmers = _farmersCount;
        _allWith = _withCount;
    }

    private void Update()
    {
        // Timer events run first, so this frame's recruit checks and texts see grain and counts
        // after harvest, eating and battle.
        TimerEvents();
        RecruitFarmer();
        RecruitWarrior();
        TextUpdate();
    }
    //Начать игру с начала
    public void ResetGame()
    {
        // Returns to a new game with one farmer, no grain, warriors or enemies, zeroed totals, and
        // both recruit bars idle and full.
        HarvestTimer.TimerReset();
        EatingTimer.TimerReset();
        WaveTimer.TimerReset();
        _currentCycle = 0;
        _withCount = 0f;
        _warriorsCount = 0f;
        _farmersCount = 1;
        _enemiesCount = 0;

        _allWarriors = 0f;
        _allFarmers = 0;
        _allWith = 0;
        _allWave = 0;

        _warriorTimer = -2;
        WarriorLoadImage.fillAmount = 1;
        _farmerTimer = -2;
        FarmerLoadImage.fillAmount = 1;
    }
    //Нанять фермера
    public void FarmerRecruitClick()
    {
        // The click does no affordability check of its own and relies on RecruitFarmer having
        // enabled the button.
        _farmerTimer = _timeCreateFarmer;
        FarmerButton.interactable = false;
        _withCount -= _pricePerFarmer;
    }
    //Нанять воина
    public void WarriorRecruitClick()
    {
        // Grain and farmers are taken at click time, but the warrior is only added when the
        // countdown ends.
        _warriorTimer = _timeCreateWarrior;
        WarriorButton.interactable = false;
        _withCount -= _pricePerWarrior;
        _farmersCount -= _costFamerPerWarrior;
    }
    //Счетчик кнопки нанять воина
    private void RecruitWarrior()
    {
        // Four-way step: counting down, just finished, idle and affordable, or blocked. The button
        // stays disabled during a countdown because only the idle branch enables it.
        if (_warriorTimer > 0f)
        {
            _warriorTimer -= Time.deltaTime;
            // The fill falls from 1 toward 0; for example, 2 s left of 4 s shows half.
            WarriorLoadImage.fillAmount = _warriorTimer / _timeCreateWarrior;

        }
        else if (_warriorTimer > -1)
        {
            WarriorLoadImage.fillAmount = 1;
            _warriorsCount++;
            _allWarriors++;
            // Going back to the idle marker makes the completion branch run once per recruit.
            _warriorTimer = -2f;
            RecruitWarriorSound.Play();
        }
        else if (_warriorTimer == -2 && _withCount >= _pricePerWarrior && _farmersCount >= _costFamerPerWarrior+1)
        {
            // One farmer more than the cost is needed, so at least one remains after hiring; with
            // a cost of 1, two farmers are needed.
            WarriorButton.interactable = true;
        }
        else
        {
            WarriorButton.interactable = false;
        }
    }
    //Счетчик кнопки нанять фермера
    private void RecruitFarmer()
    {
        if (_farmerTimer > 0f)
        {
            _farmerTimer -= Time.deltaTime;
            FarmerLoadImage.fillAmount = _farmerTimer / _timeCreateFarmer;
        }
        else if (_farmerTimer > -1)
        {
            FarmerLoadImage.fillAmount = 1;
            _farmersCount++;
            _allFarmers++;
            _farmerTimer = -2f;
            RecruitFarmerSound.Play();
        }
        else if (_farmerTimer == -2 && _withCount >= _pricePerFarmer)
        {
            // Enabled only when idle and grain covers the price.
            FarmerButton.interactable = true;
        }
        else
        {
            FarmerButton.interactable = false;
        }
    }
    //Обновление всех текстов
    private void TextUpdate()
    {
        CurrentWave.text = _currentCycle.ToString();
        EnemiesCountText.text = _enemiesCount.ToString();
        FarmersCountText.text = _farmersCount.ToString();
        WarriorsCountText.text = _warriorsCount.ToString();
        WithCountText.text = _withCount + "/" + VictoryCondition;
        // Preview of the next harvest and meal: 3 farmers bringing 2 each and 2 warriors costing 1
        // each give 6, 2 and a net of 4.
        DetailInfoText.text = "Детальная информация\n" +
                                   "Будет добыто:" + _farmersCount * _bringsWithFarmer + "\n" +
                                   "Будет съедено:" + _warriorsCount * _costPerWarrior + "\n" +
                                   "Итог:" + (_farmersCount * _bringsWithFarmer - _warriorsCount * _costPerWarrior);

    }
    //События отвечающие за таймер
    private void TimerEvents()
    {
        // Each Tick is true for a single Update of its timer, so each event is counted once
        // whichever script updates first.
        if (HarvestTimer.Tick)
        {
            _withCount += _farmersCount * _bringsWithFarmer;
            _allWith += _farmersCount * _bringsWithFarmer;
            HarvestingSound.Play();
            // Results are checked only after harvests and battles; an eating tick changes grain
            // without a check.
            CheckResultGame();
        }
        if (EatingTimer.Tick)
        {
            _withCount -= _warriorsCount * _costPerWarrior;
        }
        if(WaveTimer.Tick)
        {
            _currentCycle++;
            _allWave++;
            // The battle runs before new enemies arrive. With SkipCycle 3, wave 3 fights the
            // enemies already present (none by default) and then adds more, which wave 4 fights.
            if (_currentCycle >= SkipCycle)
            {
                Battle();
                // Random.Range with int arguments excludes the upper bound, so the defaults 1 and
                // 3 add 1 or 2 enemies; Mathf.Round leaves that whole number unchanged.
                _enemiesCount += Mathf.Round(Random.Range(_minEnemiesCount, _maxEnemiesCount));
            }
        }
    }
    //Нападение противников на поселение(Уменьшение количества воинов)
    private void Battle()
    {
        // Enemies are only cleared by ResetGame, so every battle subtracts the whole accumulated
        // count. A negative warrior count is what CheckResultGame treats as defeat.
        _warriorsCount -= _enemiesCount;
        BattleSound.Play();
        CheckResultGame();

    }

    //Действия с окончание игры
    private void EndGame()
    {
        Debug.Log("Вызван конец игры");
        // PausedGame toggles, so this call pauses only because the game is running when it ends.
        _pauseController.PausedGame();
        BackgroundGame.color = new Color(72f / 255f, 72f / 255f, 72f / 255f, 1f);
        EndGamePanel.gameObject.SetActive(true);
        // _allWave counts every wave, including those before battles start.
        StatisticText.text = "ИГРОВАЯ СТАТИСТИКА\n" +
                             "Вы пережили "+ _allWave + " набегов\n" +
                             "Собрали " + _allWith + " зерна\n" +
                             "Наняли "+ _allFarmers + " фермеров\n" +
                             "Наняли "+ _allWarriors + " воинов";
    }
    //Проверка условий на выиграш или проигрыш
    private void CheckResultGame()
    {
        // An ended game is not checked again, e.g. by a battle in the frame of a winning harvest.
        if (EndGamePanel.activeSelf)
        {
            return;
        }
        // Loss is checked first, so a check meeting both conditions counts as a loss.
        if (_warriorsCount < 0)
        {
            Debug.Log("Проигрыш");
            LossSound.Play();
            ResultTextGame.text = "ВЫ ПРОИГРАЛИ!";
            ResultTextGame.color = Color.red;
            EndGame();
        }
        else if (_withCount >= VictoryCondition)
        {
            Debug.Log("Победа");
            VictorySound.Play();
            ResultTextGame.text = "ВЫ ВЫИГРАЛИ!";
            ResultTextGame.color = Color.green;
            EndGame();
        }
    }

}
