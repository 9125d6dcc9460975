/*
 * Computes level-scaled game numbers as Unit values: basket cost and output, per-area opening
 * cost, output, level-up cost and stack delay, and adventure enemy HP. All growth is exponential
 * and built from Unit.Pow, which multiplies once per step, so work grows linearly with the level.
 * One lazily created instance holds one struct per kind. Each getter overwrites that struct and
 * returns it. The caller gets a copy because the structs are value types, but the next call reuses
 * the same fields, so anything a case does not set keeps the previous call's value.
 */
using UnityEngine;

public class LevelData
{
    //
    // Static
    //

    private static LevelData _instance;


    //
    // Structs
    //

    public struct BasketData
    {
        /// <summary>
        /// Both fields are recomputed on every GetBasketData call.
        /// </summary>
        public Unit Cost;
        public Unit Product;
    };

    public struct AreaData
    {
        /// <summary>
        /// Fixed per area index in GetAreaData; the level only affects Product, LvUpCost and
        /// StackDelay.
        /// </summary>
        public Unit OpenCost;
        public Unit Product;
        /// <summary>
        /// A plain float, not a Unit: it grows 40 per level up to a 36000 cap, then 20 per level.
        /// </summary>
        public float StackDelay;
        public Unit LvUpCost;
        /// <summary>
        /// The area's level-1 output; Product equals it at level 1 or below.
        /// </summary>
        public Unit StartProduct;
    };

    public struct AdventureEnemyData
    {
        /// <summary>
        /// Recomputed from the stage on each call.
        /// </summary>
        public Unit Hp;
    };


    //
    // Fields
    //

    BasketData _basketData;

    /// <summary>
    /// Reused by every GetAreaData call, whatever the area.
    /// </summary>
    AreaData _areaData;

    AdventureEnemyData _advEnemyData;


    //
    // Constructor
    //

    LevelData()
    {
        // The Units inside start at their default, value 0 with unit 0.
        _basketData = new BasketData();
        _areaData = new AreaData();
        _advEnemyData = new AdventureEnemyData();
    }


    //
    // Property
    //

    public static LevelData Instance
    {
        get
        {
            // Created on first access; later calls return the same object and its reused structs.
            if (null == _instance)
                _instance = new LevelData();

            return _instance;
        }
    }


    //
    // Methods
    //

    public BasketData GetBasketData(int _level)
    {
        // Cost is 50 × 1.15^level: level 1 gives 57.5, level 2 gives 66.125, level 0 gives 50.
        _basketData.Cost = Unit.Pow (1.15, _level) * 50;
        // Output is 10 × 1.14^(level−1). Unit.Pow returns one for a non-positive exponent, so
        // levels 1 and 0 both give 10, and level 2 gives 11.4.
        _basketData.Product = Unit.Pow (1.14, _level - 1) * 10;

        // Integer division makes this a step bonus: level 250 multiplies output by 1.5^2 = 2.25,
        // while level 99 gets none.
        if (_level >= 100)
            _basketData.Product *= Mathf.Pow (1.5f, Mathf.FloorToInt (_level / 100));

        return _basketData;
    }

    /// <summary>
    /// Function of calculate and point to areadata base on _level's index.
    /// </summary>
    /// <returns>The area data.</returns>
    /// <param name="_level">Level.</param>
    public AreaData GetAreaData(Area _area, int _level)
    {
        // Each case fixes an opening cost and a level-1 output for one area index; the two
        // formulas after them are the same in every case, and only the constants change.
        switch (_area.areaIndex) {
            case 0:
                _areaData.OpenCost = Unit.Parse (100);	// 100
                _areaData.StartProduct = Unit.Parse (10);	// 10
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                // Level-up cost is OpenCost × (1 + 0.01 × (areaIndex + 1)) × 1.15^level; for area
                // 0 at level 1 that is 100 × 1.01 × 1.15 = 116.15.
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 1:
                _areaData.OpenCost = Unit.Parse (822);	// 822
                _areaData.StartProduct = Unit.Parse (79);	// 79
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                // With index 1 the multiplier becomes 1.02, so level 1 costs 822 × 1.02 × 1.15 ≈
                // 964.2.
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 2:
                // Unit.Parse normalizes 13700 to value 13.7 with unit 1, which ToUnitString shows
                // as 13.70a.
                _areaData.OpenCost = Unit.Parse (13700);	// 13.7k
                _areaData.StartProduct = Unit.Parse (1290);	// 1.29k
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                // Level 1 cost here is 13700 × 1.03 × 1.15 = 16227.65.
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 3:
                _areaData.OpenCost = Unit.Parse (464000);	// 464k
                _areaData.StartProduct = Unit.Parse (42700);	// 42.7k
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 4:
                // Literals past a thousand are stored as a mantissa and a power-of-1000 unit:
                // 3.18e7 becomes 31.8 with unit 2.
                _areaData.OpenCost = Unit.Parse (3.18e7);	// 31.8M
                _areaData.StartProduct = Unit.Parse (2.86e6);	// 2.86M
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 5:
                _areaData.OpenCost = Unit.Parse (4.43e9);	// 4.43B
                _areaData.StartProduct = Unit.Parse (5.51e8);	// 551M
                // Product at level 2 here is 5.51e8 × 1.14 ≈ 6.28e8, held as 628.14 with unit 2.
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 6:
                _areaData.OpenCost = Unit.Parse (1.25e12);	// 1.25T
                _areaData.StartProduct = Unit.Parse (1.52e11);	// 152B
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 7:
                _areaData.OpenCost = Unit.Parse (7.14e14);	// 714T
                _areaData.StartProduct = Unit.Parse (8.49e13);	// 84.9T
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 8:
                // 1.17e18 normalizes to 1.17 with unit 6.
                _areaData.OpenCost = Unit.Parse (1.17e18);
                _areaData.StartProduct = Unit.Parse (1.36e17);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 9:
                _areaData.OpenCost = Unit.Parse (2.76e21);
                _areaData.StartProduct = Unit.Parse (3.12e20);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 10:
                // 1.32e25 is 13.2 with unit 8.
                _areaData.OpenCost = Unit.Parse (1.32e25);
                _areaData.StartProduct = Unit.Parse (1.45e24);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 11:
                // 1.8e29 normalizes to 180 with unit 9.
                _areaData.OpenCost = Unit.Parse (1.8e29);
                _areaData.StartProduct = Unit.Parse (1.93e28);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 12:
                _areaData.OpenCost = Unit.Parse (3.53e33);
                _areaData.StartProduct = Unit.Parse (3.7e32);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 13:
                _areaData.OpenCost = Unit.Parse (1.41e38);
                _areaData.StartProduct = Unit.Parse (1.43e37);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 14:
                // Constants from here on are larger than a float can hold, so they exist only as
                // double literals and Unit values.
                _areaData.OpenCost = Unit.Parse (1.6e43);
                _areaData.StartProduct = Unit.Parse (1.59e42);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 15:
                _areaData.OpenCost = Unit.Parse (2.62e48);
                _areaData.StartProduct = Unit.Parse (2.52e47);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 16:
                _areaData.OpenCost = Unit.Parse (8.7e53);
                _areaData.StartProduct = Unit.Parse (8.12e52);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 17:
                // 8.28e59 is 828 with unit 19.
                _areaData.OpenCost = Unit.Parse (8.28e59);
                _areaData.StartProduct = Unit.Parse (7.5e58);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 18:
                _areaData.OpenCost = Unit.Parse (1.13e66);
                _areaData.StartProduct = Unit.Parse (9.91e64);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 19:
                // 1.56e72 normalizes to 1.56 with unit 24, displayed with the suffix x.
                _areaData.OpenCost = Unit.Parse (1.56e72);
                _areaData.StartProduct = Unit.Parse (1.33e71);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 20:
                _areaData.OpenCost = Unit.Parse (3.06e78);
                _areaData.StartProduct = Unit.Parse (2.51e77);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 21:
                _areaData.OpenCost = Unit.Parse (4.23e84);
                _areaData.StartProduct = Unit.Parse (3.35e83);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;
            case 22:
                _areaData.OpenCost = Unit.Parse (5.86e90);
                _areaData.StartProduct = Unit.Parse (4.47e89);
                _areaData.Product = Unit.Pow (1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow (1.15, _level);
                break;

            case 23:
                // Here the unit passes 26: 1.15e97 is 11.5 with unit 32, which ToUnitString
                // renders with two letters as 11.50af.
                _areaData.OpenCost = Unit.Parse (1.15e97);
                _areaData.StartProduct = Unit.Parse (8.43e95);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 24:
                _areaData.OpenCost = Unit.Parse(1.59e103);
                _areaData.StartProduct = Unit.Parse(1.12e102);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 25:
                // The level-up multiplier for index 25 is 1.26.
                _areaData.OpenCost = Unit.Parse(2.19e109);
                _areaData.StartProduct = Unit.Parse(1.49e108);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 26:
                _areaData.OpenCost = Unit.Parse(4.29e115);
                _areaData.StartProduct = Unit.Parse(2.79e114);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 27:
                _areaData.OpenCost = Unit.Parse(5.94e121);
                _areaData.StartProduct = Unit.Parse(3.7e120);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 28:
                _areaData.OpenCost = Unit.Parse(8.22e127);
                _areaData.StartProduct = Unit.Parse(4.88e126);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 29:
                // 1.61e134 is 161 with unit 44.
                _areaData.OpenCost = Unit.Parse(1.61e134);
                _areaData.StartProduct = Unit.Parse(9.1e132);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 30:
                _areaData.OpenCost = Unit.Parse(2.23e140);
                _areaData.StartProduct = Unit.Parse(1.2e139);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 31:
                // The multiplier for index 31 is 1.32.
                _areaData.OpenCost = Unit.Parse(3.08e146);
                _areaData.StartProduct = Unit.Parse(1.57e145);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 32:
                _areaData.OpenCost = Unit.Parse(6.02e152);
                _areaData.StartProduct = Unit.Parse(2.9e151);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 33:
                _areaData.OpenCost = Unit.Parse(8.34e158);
                _areaData.StartProduct = Unit.Parse(3.77e157);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 34:
                // 1.15e165 is 1.15 with unit 55.
                _areaData.OpenCost = Unit.Parse(1.15e165);
                _areaData.StartProduct = Unit.Parse(4.89e163);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 35:
                _areaData.OpenCost = Unit.Parse(2.26e171);
                _areaData.StartProduct = Unit.Parse(8.94e169);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 36:
                _areaData.OpenCost = Unit.Parse(3.12e177);
                _areaData.StartProduct = Unit.Parse(1.15e176);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;

            case 37:
                // 4.32e183 is 4.32 with unit 61.
                _areaData.OpenCost = Unit.Parse(4.32e183);
                _areaData.StartProduct = Unit.Parse(1.47e182);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;
            case 38:
                // This is the highest index handled: its level-up multiplier is 1.39, and 8.45e189
                // is 8.45 with unit 63.
                _areaData.OpenCost = Unit.Parse(8.45e189);
                _areaData.StartProduct = Unit.Parse(2.63e188);
                _areaData.Product = Unit.Pow(1.14, _level - 1) * _areaData.StartProduct;
                _areaData.LvUpCost = _areaData.OpenCost * ((_area.areaIndex + 1) * 0.01 + 1) * Unit.Pow(1.15, _level);
                break;

            // Any other index sets no cost or output field, so OpenCost, StartProduct, Product and
            // LvUpCost keep what the previous call stored; a first-ever call leaves them zero.
            default:
                break;
        }

        // Stack delay grows 40 per level from 60 and does not depend on the area: level 1 gives
        // 60, level 10 gives 420.
        _areaData.StackDelay = (_level - 1) * 40 + 60;
        // Past the 36000 cap, growth drops to 20 per level counted from level 901: level 901 gives
        // 36000 and level 911 gives 36200.
        if (_areaData.StackDelay > 36000f) {
            _areaData.StackDelay = 36000f;
            _areaData.StackDelay += (_level - 901) * 20;
        }

        // The same step bonus as baskets, applied after the switch so it scales every area's
        // output: level 300 multiplies by 1.5^3 = 3.375.
        if (_level >= 100)
            _areaData.Product *= Mathf.Pow (1.5f, Mathf.FloorToInt (_level / 100));

        // Returned by value, so the caller's copy is unaffected by later calls.
        return _areaData;
    }

    public AdventureEnemyData GetAdventureEnemyData(int _stage)
    {
        // Enemy HP is 20 × 1.14^stage: stage 0 gives 20, stage 1 gives 22.8, and stage 10 gives
        // about 74.1.
        _advEnemyData.Hp = Unit.Pow (1.14, _stage) * 20;

        return _advEnemyData;
    }
}
