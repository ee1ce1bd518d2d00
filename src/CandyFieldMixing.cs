/*
 * Shuffles the movable, mixable candies in place on the field. Helper collects them in random
 * order and then reuses CandyFieldHelper.Fill to lay them back without forming matches. The
 * placements are recorded in a MixingCandiesCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CandyFieldMixing
{
    /// <summary>
    /// Each attempt rearranges the field left by the previous one. The result is null if no attempt
    /// within the limit leaves a possible combination, and the field then keeps the last
    /// arrangement.
    /// </summary>
    public static MixingCandiesCommand MixingWithStatusCheck(ICandyField field, bool isBoosterMixing = true, int limit = 1000)
    {
        for (var i = 0; i < limit; i++)
        {
            var command = Mixing(field, isBoosterMixing);

            if (CandyFieldCombinations.CheckCobinationsExists(field))
                return command;
        }
        return null;
    }

    public static MixingCandiesCommand Mixing(ICandyField field, bool isBoosterMixing = true)
    {
        var helper = new Helper(field)
        {
            Command = {IsBoosterMixing = isBoosterMixing}
        };
        return helper.Command;
    }

    private class Helper
    {
        public readonly MixingCandiesCommand Command;

        private readonly Matrix2D<ICell> _cells;
        private readonly Matrix2D<ICandy> _candies;
        private readonly List<ICandy> _candyList;
        private readonly Random _random;

        public Helper(ICandyField field)
        {
            {
                // Keys are random ints, so reading the sorted list in key order gives the candies
                // in a random order.
                var mixedList = new SortedList<int, ICandy>();

                Command = new MixingCandiesCommand();
                _cells = field.Cells;
                _candies = field.Candies;
                _random = new Random();

                _candies.ForEach((x, y, candy) =>
                {
                    if (!CandyFieldHelper.PlaceIsAvailableToMoves(_cells, _candies, new Index2D(x, y)) || !_candies.GetItem(x, y).IsMixable)
                        return;

                    mixedList.Add(_random.Next(), _candies.GetItem(x, y));
                });
                _candyList = mixedList.ToList().ConvertAll(input => input.Value);
            }

            // fieldIsEmpty is false because every neighbour already holds a candy. The same filter
            // as the collection step keeps each Fill call paired with one list entry.
            CandyFieldHelper.Fill(_cells, _candies,
                IsAvailable, GetColor, GetColorByIgnored, WriteItem, false);
        }

        private bool IsAvailable(Matrix2D<ICell> cells, Matrix2D<ICandy> candies, Index2D index)
        {
            return CandyFieldHelper.PlaceIsAvailableToMoves(cells, _candies, index) && _candies.GetItem(index).IsMixable;
        }

        /// <summary>
        /// Proposes the colour of the candy that is next in line at the head of the list.
        /// </summary>
        private CandyColors? GetColor()
        {
            if (_candyList[0] is BaseColoredCandy)
                return ((BaseColoredCandy)_candyList[0]).Color;

            return null;
        }

        private CandyColors GetColorByIgnored(int[] ignoredColors)
        {
            for (int i = 1; i < _candyList.Count; i++)
            {
                var item = _candyList[i];
                if (item is BaseColoredCandy)
                {
                    var color = ((BaseColoredCandy)item).Color;
                    if (!ignoredColors.Contains((int)color))
                    {
                        // Swaps the chosen candy to the head so that WriteItem places it instead
                        // of the clashing one.
                        _candyList[i] = _candyList[0];
                        _candyList[0] = item;
                        return color;
                    }
                }
            }

            //if empty result, do fallback
            return CandyColorHelper.GetRandomColor(ignoredColors);
        }

        /// <summary>
        /// Takes the head candy, recolours it if a colour was given, removes it from the list, and
        /// places it at the cell.
        /// </summary>
        private void WriteItem(int x, int y, CandyColors? color)
        {
            var candy = _candyList[0];
            if (color != null && candy is BaseColoredCandy)
                ((BaseColoredCandy)candy).Color = (CandyColors)color;

            _candyList.RemoveAt(0);

            _candies.SetItem(x, y, candy);
            Command.Add(new Index2D(x, y), candy);
        }
    }
}
