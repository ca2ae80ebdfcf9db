using LanmeLin;

namespace ZombieDeathQuota
{
    public class RandomBoolList
    {
        bool[] randomBoolList;


        public RandomBoolList(int length)
        {
            if (length <= 0)  length = 1;

            randomBoolList = new bool[length];

            FillList(false);
        }

        public RandomBoolList(int length, int num_of_trues)
        {
            if (length <= 0)  length = 1;
            randomBoolList = new bool[length];
            FillRandomly(num_of_trues);
        }

        public void FillRandomly(int num_of_trues)
        {
            if (num_of_trues <= 0)
            {
                FillList(false);
                return;
            }
            if (num_of_trues >= randomBoolList.Length)
            {
                FillList(true);
                return;
            }
            if (num_of_trues <= (randomBoolList.Length/2) ) // if going to count up less than half of the items then fill whole list with false and do our counting
            {
                FillList(false);
                FillRandomly(true, num_of_trues);
            }
            else // if going to count up more than half of the items then fill whole list with true...
            {
                FillList(true);
                FillRandomly(false, randomBoolList.Length - num_of_trues);
            } 
        }

        // sets 'number_to_fill' randomly chosen items, that don't already hold it, to 'fill'
        private void FillRandomly(bool fill, int number_to_fill)
        {
            int num_set = 0;
            int rand_num = 0;
            while (num_set < number_to_fill)
            {
                rand_num = ValidateIndex(GenerateRandom.Integer(0, randomBoolList.Length));

                if (randomBoolList[rand_num] != fill)
                {
                        randomBoolList[rand_num] = fill;
                        num_set++;
                }
            }
        }

        // fill all the items with the 'fill' boolean
        private void FillList(bool fill)
        {
            for (int i = 0; i < randomBoolList.Length; ++i)
                randomBoolList[i] = fill;
        }


        private int ValidateIndex(int i)
        {
            if (i < 0)  return 0;
            if (i >= randomBoolList.Length)  return 0;

            return i;
        }

        // this is the only access we have to the bools themselves
        public bool this[int i]
        {
            get
            {
                return randomBoolList[ValidateIndex(i)];
            }
            set
            {
                randomBoolList[ValidateIndex(i)] = value;
            }
        }

    }
}
