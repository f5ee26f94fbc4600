/*
 * Keeps a registry that maps a string key to an ordered list of predicates over a state, and maps
 * each predicate to an operand. The key is given directly or built from a member-selector
 * expression. GetOperand walks the key's predicates from newest to oldest and returns the operand
 * of the first one that matches the state. Add and Remove update both dictionaries together.
 */
using FentaVan.Formula;
using FluentValidation.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
namespace RalroTia.Project
{
    public class OperandProviderCore<TState>
    {
        public OperandProviderCore()
        {
            m_propertyPredicates = new Dictionary<string, List<Func<TState, bool>>>();
            m_operandResolver = new Dictionary<Func<TState, bool>, IOperand>();
        }
        private readonly Dictionary<string, List<Func<TState, bool>>> m_propertyPredicates;
        private readonly Dictionary<Func<TState, bool>, IOperand> m_operandResolver;
        public void Clear()
        {
            m_propertyPredicates.Clear();
            m_operandResolver.Clear();
        }
        public void Add(Expression<Func<TState, object>> memberSelector, Func<TState, bool> predicate, IOperand operand)
        {
            Add(ConvertToString(memberSelector), predicate, operand);
        }
        public void Add(string key, Func<TState, bool> predicate, IOperand operand)
        {
            if (m_propertyPredicates.ContainsKey(key) == false)
                m_propertyPredicates.Add(key, new List<Func<TState, bool>>());

            m_propertyPredicates[key].Add(predicate);
            // The resolver is keyed by delegate instance, so registering the same predicate twice
            // (even under another key) makes Dictionary.Add throw, after it was already appended
            // to the list.
            m_operandResolver.Add(predicate, operand);
        }
        public bool Remove(Expression<Func<TState, object>> memberSelector, Func<TState, bool> predicate)
        {
            return Remove(ConvertToString(memberSelector), predicate);
        }
        public bool Remove(string key, Func<TState, bool> predicate)
        {
            var result_1 = m_propertyPredicates.ContainsKey(key);
            var result_2 = m_operandResolver.ContainsKey(predicate);

            if (result_1)
            {
                result_1 = m_propertyPredicates[key].Contains(predicate);
                if (result_1)
                    result_1 = m_propertyPredicates[key].Remove(predicate);
            }

            if (result_2)
                result_2 = m_operandResolver.Remove(predicate);

            // True only when the predicate was removed both from this key's list and from the
            // resolver; it may still be removed from the resolver when the key did not hold it.
            return result_1 && result_2;
        }
        public IOperand GetOperand(Expression<Func<TState, object>> memberSelector, TState state)
        {
            return GetOperand(ConvertToString(memberSelector), state);
        }
        public IOperand GetOperand(string key, TState state)
        {
            // Reverse gives later registrations precedence: with A then B added under one key and
            // both true for the state, B's operand is returned. An unknown key or no match yields
            // null.
            var predicate = m_propertyPredicates
                            .Where(propertyState => string.Equals(propertyState.Key, key))
                            .Select(propertyState => new { propertyState, statePair = propertyState })
                            .SelectMany(d => d.statePair.Value.AsEnumerable().Reverse(), (d, predicate) => new { d, predicate })
                            .Where(d => d.predicate(state))
                            .Select(d => d.predicate)
                            .FirstOrDefault();

            if (predicate != null && m_operandResolver.ContainsKey(predicate))
                return m_operandResolver[predicate];

            return null;
        }
        string ConvertToString(Expression<Func<TState, object>> exp)
        {
            // With an empty prefix the member chain becomes a dotted path, so s => s.Address.City
            // gives the key "Address.City".
            return PropertyChain.FromExpression(exp).BuildPropertyName("");
        }
    }
}
