/*
 * Shows one showroom car at a time and lets the player buy or select it. Ownership is stored in
 * the PlayerPrefs keys "CarBought" plus index, and the choice in "SelectedCar". ShowCar is the
 * single place that activates the chosen model, fills the texts and the stats taken from
 * PlayerMaker's matching player car, and labels the button "Selected", "Select" or the price.
 */
using UnityEngine;

/// <summary>
/// Menu showroom: shows one car at a time, and buys or selects it.
/// </summary>
public class CarsManager : MonoBehaviour
{
    public GameObject[] cars;
    public string[] carNames, carSpecialties;
    public int[] carPrices;

    public GameObject nextButton, previousButton;

    public int totalBoughtCars;

    private int current;
    private MenuUIManager menuUi;

    void Start()
    {
        menuUi = GameObject.FindGameObjectWithTag("UI").GetComponent<MenuUIManager>();

        for (int i = 0; i < cars.Length; i++)
        {
            // Car 0 always counts as owned, so the count is at least 1 when there are any cars.
            if (IsBought(i)) totalBoughtCars++;
        }

        ShowSelectedCar();
    }

    private bool IsBought(int i)
    {
        // The first car is owned from the start.
        return i == 0 || PlayerPrefs.GetInt("CarBought" + i) == 1;
    }

    private void ShowCar(int i)
    {
        current = i;

        for (int j = 0; j < cars.Length; j++)
        {
            cars[j].SetActive(j == i);
        }

        menuUi.carNameText.text = carNames[i];
        menuUi.carSpecialtyText.text = carSpecialties[i];

        // The stats come from the player car at the same index under PlayerMaker, not from the
        // showroom model.
        CarController car = PlayerMaker.pMaker.cars[i].GetComponent<CarController>();
        menuUi.speed = car.speed;
        menuUi.acc = car.acc;
        menuUi.steer = car.steer;
        menuUi.brake = car.brake;

        // PlayerPrefs.GetInt returns 0 when the key was never saved, so car 0 is the selected car
        // on a first run.
        if (i == PlayerPrefs.GetInt("SelectedCar")) menuUi.UpdateSelectButton("Selected");
        else if (IsBought(i)) menuUi.UpdateSelectButton("Select");
        else menuUi.UpdateSelectButton(carPrices[i].ToString());
    }

    public void NextCar()
    {
        // Stays in range only because DisableUnWantedButtons hides Next on the last car and
        // Previous on the first.
        ShowCar(current + 1);
        menuUi.CarNavButtonSound();
        DisableUnWantedButtons();
    }

    public void PreviousCar()
    {
        ShowCar(current - 1);
        menuUi.CarNavButtonSound();
        DisableUnWantedButtons();
    }

    /// <summary>
    /// An owned car is selected. An affordable one is paid for, marked bought and saved: 900 coins
    /// with price 800 leaves 100. Otherwise nothing happens.
    /// </summary>
    public void BuyOrSelect()
    {
        if (IsBought(current))
        {
            PlayerPrefs.SetInt("SelectedCar", current);
            menuUi.SelectSound();
            ShowCar(current);
        }
        else if (Bank.myBank.myMoney >= carPrices[current])
        {
            Bank.myBank.myMoney -= carPrices[current];
            PlayerPrefs.SetInt("CarBought" + current, 1);
            ProgressManager.progress.SaveCoins();

            menuUi.BuySound();
            menuUi.UpdateCoinsText();

            totalBoughtCars++;
            menuUi.ShowRatingsButton();
            ShowCar(current);
        }
    }

    public void DisableUnWantedButtons()
    {
        previousButton.SetActive(current > 0);
        nextButton.SetActive(current < cars.Length - 1);
    }

    public void ShowSelectedCar()
    {
        ShowCar(PlayerPrefs.GetInt("SelectedCar"));
    }
}
