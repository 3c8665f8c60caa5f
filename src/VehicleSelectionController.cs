/*
 * Runs the garage where players buy and pick vehicles. On start it loads saved data, shows the
 * coin total and shows vehicle 0. The previous and next buttons call ChangeVehicle, which moves
 * the index, shows that model and its shadow, and refreshes the stats, price and main button
 * label. The main button either saves the chosen index and loads the main menu, or buys the
 * vehicle: it deducts the price, marks it owned, saves, and animates the coin text down. Ownership
 * is one GameManager flag per vehicle, and only indices 0 to 5 have branches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VehicleSelectionController : MonoBehaviour
{
    [SerializeField]
    private Text totalCoinText;

    [SerializeField]
    private Text mainButtonText;

    [SerializeField]
    private Text vehiclePriceText;

    [SerializeField]
    private Text vehicleBodyHardnessPercent;

    [SerializeField]
    private Text vehicleSteerSpeedPercent;

    [SerializeField]
    private Button previousButton;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Slider vehicleBodyHardnessSlider;

    [SerializeField]
    private Slider vehicleSteerSpeedSlider;

    [SerializeField]
    private GameObject vehiclePriceBox;

    [SerializeField]
    private GameObject BalanceErrorDialogeBox;

    /// <summary>
    /// Child i of this holder is paired with child i of shadowHolder, so both need the same number
    /// of children in the same order.
    /// </summary>
    [SerializeField]
    private Transform vehicleHolder; // Gameobject that holds the objects which are generated as a child

    [SerializeField]
    private Transform shadowHolder; // Gameobject that holds the objects which are generated as a child

    [SerializeField]
    private Transform car; //The gameobject of the player don't want rotate the way vehicles are selected there is another camera script for that.

    /// <summary>
    /// This array and the two below are indexed by currentVehicleIndex, so each needs an entry for
    /// every child of vehicleHolder.
    /// </summary>
    [SerializeField]
    private int[] vehiclesBodyHardness; // Hardness/strength of vehicles
    
    [SerializeField]
    private int[] vehiclesSteerSpeed; // Steer speed of vehicles

    [SerializeField]
    private int[] vehiclesCoinPrices; // Coin prices of vehicles

    /// <summary>
    /// Starts at the default 0, which matches the SelectVehicle(0) call in Start.
    /// </summary>
    int currentVehicleIndex; // The index of vehicle in array

    void Awake()
    {
        // Time.deltaTime is scaled. At a timeScale of 0, CountDown's increment would round to 0
        // and never finish, and the camera would not turn, so the scale is forced to 1.
        Time.timeScale = 1.0f;        
    }

    void Start()
    {
        // Data must be loaded before coinCount and the purchase flags are read.
        GameManager.Instance.LoadData();
        totalCoinText.text = GameManager.Instance.coinCount.ToString();
        SelectVehicle(0); 
        // The first vehicle counts as owned every time the garage opens, so it is saved as owned
        // on the next SaveData.
        GameManager.Instance.purchasedVehicle0 = true;
        BalanceErrorDialogeBox.SetActive(false);
        vehiclePriceBox.SetActive(false);
        // Start fills the UI for vehicle 0 itself rather than calling SetParameters, so the price
        // text stays unset until the first ChangeVehicle. The price box is hidden anyway.
        vehicleBodyHardnessSlider.value = vehiclesBodyHardness[0];
        vehicleBodyHardnessPercent.text = vehiclesBodyHardness[0].ToString() + " %";
        vehicleSteerSpeedSlider.value = vehiclesSteerSpeed[0];
        vehicleSteerSpeedPercent.text = vehiclesSteerSpeed[0].ToString() + " %";
        mainButtonText.text = "SELECT";
    }

    void SetParameters(int index)
    {
        // Reads currentVehicleIndex, which ChangeVehicle has already moved, not the index
        // argument.
        vehicleBodyHardnessSlider.value = vehiclesBodyHardness[currentVehicleIndex];
        vehicleBodyHardnessPercent.text = vehiclesBodyHardness[currentVehicleIndex].ToString() + " %";
        vehicleSteerSpeedSlider.value = vehiclesSteerSpeed[currentVehicleIndex];
        vehicleSteerSpeedPercent.text = vehiclesSteerSpeed[currentVehicleIndex].ToString() + " %";

        // The price is written even for owned vehicles; the price box's visibility decides whether
        // it is seen.
        vehiclePriceText.text = vehiclesCoinPrices[currentVehicleIndex].ToString();

        // Each index branch follows the same rule: owned hides the price and shows SELECT,
        // otherwise the price box shows and the label reads BUY. An index above 5 leaves both as
        // they were.
        if (currentVehicleIndex == 0)
        {
            if (GameManager.Instance.purchasedVehicle0)
            {
                // Text mode.
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "SELECT";
            }
            else
            {
                // Text mode.
                vehiclePriceBox.SetActive(true);
                mainButtonText.text = "BUY";
            }
        }
        if (currentVehicleIndex == 1)
        {
            if (GameManager.Instance.purchasedVehicle1)
            {
                // Text mode.
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "SELECT";
            }
            else
            {
                // Text mode.
                vehiclePriceBox.SetActive(true);
                mainButtonText.text = "BUY";
            }
        }
        if (currentVehicleIndex == 2)
        {
            if (GameManager.Instance.purchasedVehicle2)
            {
                // Text mode.
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "SELECT";
            }
            else
            {
                // Text mode.
                vehiclePriceBox.SetActive(true);
                mainButtonText.text = "BUY";
            }
        }
        if (currentVehicleIndex == 3)
        {
            if (GameManager.Instance.purchasedVehicle3)
            {
                // Text mode.
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "SELECT";
            }
            else
            {
                // Text mode.
                vehiclePriceBox.SetActive(true);
                mainButtonText.text = "BUY";
            }
        }
        if (currentVehicleIndex == 4)
        {
            if (GameManager.Instance.purchasedVehicle4)
            {
                // Text mode.
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "SELECT";
            }
            else
            {
                // Text mode.
                vehiclePriceBox.SetActive(true);
                mainButtonText.text = "BUY";
            }
        }
        if (currentVehicleIndex == 5)
        {
            if (GameManager.Instance.purchasedVehicle5)
            {
                // Text mode.
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "SELECT";
            }
            else
            {
                // Text mode.
                vehiclePriceBox.SetActive(true);
                mainButtonText.text = "BUY";
            }
        }
    }

    //The select button function
    public void MainButton()
    {
        ButtonSoundEffect();

        switch (currentVehicleIndex)
        {
            // Vehicle 0 is selected without checking its purchase flag; this relies on Start
            // having set it.
            case 0:
            {
                GameManager.Instance.selectedVehicleIndex = currentVehicleIndex;
                GameManager.Instance.SaveData();
                StartGame();
                break;
            }
            case 1:
            {
                if (GameManager.Instance.purchasedVehicle1)
                {
                    GameManager.Instance.selectedVehicleIndex = currentVehicleIndex;
                    GameManager.Instance.SaveData();
                    StartGame();
                }
                else
                {
                    // The check is strict, so an exact balance still buys. For example, price 500
                    // and 500 coins leaves 0.
                    if (vehiclesCoinPrices[currentVehicleIndex] > GameManager.Instance.coinCount)
                    {
                        BalanceErrorDialogeBox.SetActive(true);
                    }
                    else
                    {
                        // The deduction is saved at once; the coroutine below only animates the
                        // displayed number.
                        GameManager.Instance.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
                        GameManager.Instance.purchasedVehicle1 = true;
                        GameManager.Instance.SaveData();
                        // Counts down because the attraction.
                        vehiclePriceBox.SetActive(false);
                        // After buying, the label switches to SELECT, so the next press of the
                        // same button picks the vehicle and starts.
                        mainButtonText.text = "SELECT";
                        // Adding the price back rebuilds the pre-purchase balance as the start
                        // value. For example, 1200 coins and a 500 price give CountDown(1200, 700,
                        // 2).
                        StartCoroutine(CountDown(GameManager.Instance.coinCount + vehiclesCoinPrices[currentVehicleIndex], GameManager.Instance.coinCount, 2));
                    }                   
                }
                break;
            }
            case 2:
            {
                if (GameManager.Instance.purchasedVehicle2)
                {
                    GameManager.Instance.selectedVehicleIndex = currentVehicleIndex;
                    GameManager.Instance.SaveData();
                    StartGame();
                }
                else
                {
                    if (vehiclesCoinPrices[currentVehicleIndex] > GameManager.Instance.coinCount)
                    {
                        BalanceErrorDialogeBox.SetActive(true);
                    }
                    else
                    {
                        GameManager.Instance.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
                        GameManager.Instance.purchasedVehicle2 = true;
                        GameManager.Instance.SaveData();
                        // Counts down because the attraction.
                        vehiclePriceBox.SetActive(false);
                        mainButtonText.text = "SELECT";
                        StartCoroutine(CountDown(GameManager.Instance.coinCount + vehiclesCoinPrices[currentVehicleIndex], GameManager.Instance.coinCount, 2));
                    }                  
                }
                break;
            }
            case 3:
            {
                if (GameManager.Instance.purchasedVehicle3)
                {
                    GameManager.Instance.selectedVehicleIndex = currentVehicleIndex;
                    GameManager.Instance.SaveData();
                    StartGame();
                }
                else
                {
                    if (vehiclesCoinPrices[currentVehicleIndex] > GameManager.Instance.coinCount)
                    {
                        BalanceErrorDialogeBox.SetActive(true);
                    }
                    else
                    {
                        GameManager.Instance.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
                        GameManager.Instance.purchasedVehicle3 = true;
                        GameManager.Instance.SaveData();
                        // Counts down because the attraction.
                        vehiclePriceBox.SetActive(false);
                        mainButtonText.text = "SELECT";
                        StartCoroutine(CountDown(GameManager.Instance.coinCount + vehiclesCoinPrices[currentVehicleIndex], GameManager.Instance.coinCount, 2));
                    }                   
                }
                break;
            }
            case 4:
            {
                if (GameManager.Instance.purchasedVehicle4)
                {
                    GameManager.Instance.selectedVehicleIndex = currentVehicleIndex;
                    GameManager.Instance.SaveData();
                    StartGame();
                }
                else
                {
                    if (vehiclesCoinPrices[currentVehicleIndex] > GameManager.Instance.coinCount)
                    {
                        BalanceErrorDialogeBox.SetActive(true);
                    }
                    else
                    {
                        GameManager.Instance.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
                        GameManager.Instance.purchasedVehicle4 = true;
                        GameManager.Instance.SaveData();
                        // Counts down because the attraction.
                        vehiclePriceBox.SetActive(false);
                        mainButtonText.text = "SELECT";
                        StartCoroutine(CountDown(GameManager.Instance.coinCount + vehiclesCoinPrices[currentVehicleIndex], GameManager.Instance.coinCount, 2));
                    }                  
                }
                break;
            }
            case 5:
            {
                if (GameManager.Instance.purchasedVehicle5)
                {
                    GameManager.Instance.selectedVehicleIndex = currentVehicleIndex;
                    GameManager.Instance.SaveData();
                    StartGame();
                }
                else
                {
                    if (vehiclesCoinPrices[currentVehicleIndex] > GameManager.Instance.coinCount)
                    {
                        BalanceErrorDialogeBox.SetActive(true);
                    }
                    else
                    {
                        GameManager.Instance.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
                        GameManager.Instance.purchasedVehicle5 = true;
                        GameManager.Instance.SaveData();
                        // Counts down because the attraction.
                        vehiclePriceBox.SetActive(false);
                        mainButtonText.text = "SELECT";
                        StartCoroutine(CountDown(GameManager.Instance.coinCount + vehiclesCoinPrices[currentVehicleIndex], GameManager.Instance.coinCount, 2));
                    }                   
                }
                break;
            }
        }
    }

    //Balance Error Skip button function.
    public void BalanceErrorSkipButton()
    {
        ButtonSoundEffect();
        BalanceErrorDialogeBox.SetActive(false);
    }

    //Balance Error Buy button function.
    public void BalanceErrorBuyButton()
    {
        // Nothing is saved here because nothing has changed since the last save.
        SceneManager.LoadScene("ShopMenu");                        
    }

    void StartGame()
    {
        // Loads the main menu rather than a level; the chosen index has already been saved for
        // later scenes to read.
        SceneManager.LoadScene("MainMenu");
    }

   // Used to show the selected car on the left
    void SelectVehicle(int index)
    {
        // Disable first(previous) button according to the first vehicle
        previousButton.interactable = !(index == 0);                         
        // Disable last(next) button according to the last vehicle
        nextButton.interactable = !(index == vehicleHolder.childCount - 1);  
        
        for (int i = 0; i < vehicleHolder.childCount; i++)
        {
            // enables selected car, disables all others 
            vehicleHolder.GetChild(i).gameObject.SetActive(i == index);        
            // The shadow is switched with its vehicle; a missing shadow child at any index throws.
            shadowHolder.GetChild(i).gameObject.SetActive(i == index);
        }
    }

    // Changes the vehicle with left right buttons
    public void ChangeVehicle(int change)
    {
        // No bounds check is made here; the button interactable states set by SelectVehicle are
        // what keep the index valid.
        currentVehicleIndex += change;
        SelectVehicle(currentVehicleIndex);
        SetParameters(currentVehicleIndex);
        ButtonSoundEffect();
    }

    // Vehicle coin prices counts down because the attraction
    public IEnumerator CountDown(int aAmount, int bAmount, float aDuration)
    {
        // The rate is coins per second over aDuration seconds. From 1200 to 700 over 2 gives 500/2
        // = 250 a second. At about 60 fps that is ceil(4.17) = 5 coins a frame, finishing in about
        // 100 frames, a little faster than 2 seconds because of the rounding up.
        int a = aAmount - bAmount;
        // Max(1, …) keeps the rate at least 1 coin per second, so small differences still make
        // progress.
        int rate = (int)Mathf.Max(1, a / aDuration);

        while (aAmount > bAmount)
        {
            int increment = Mathf.CeilToInt(rate * Time.deltaTime);
            // Don't go lower than zero
            increment = Mathf.Min(aAmount, increment);
            aAmount -= increment;
            totalCoinText.text = aAmount.ToString();
            yield return null;
        }

        aAmount = bAmount;
        totalCoinText.text = aAmount.ToString();
    }

   // Return main menu button function
    public void OnSelectReturnButton()
    {
        SceneManager.LoadScene("MainMenu");
    }

    // The button sound effect when pressed 
    public void ButtonSoundEffect(){
        // Unity's implicit bool checks that the sound controller exists and has not been
        // destroyed, so scenes without it stay silent.
        if(GameManager.Instance.soundEffectController)
        {
            GameManager.Instance.soundEffectController.PlayButtonSoundEffect(0);
        } 
    }
}
