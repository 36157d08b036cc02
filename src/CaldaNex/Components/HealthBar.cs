/*
 * Draws a health bar with two fill images. Health shows the displayed health, and Damage shows
 * that value plus a recent-damage segment that shrinks over time. Update does nothing until
 * SetMaxHealth has set a positive maximum. Each frame, displayed health eases toward the actual
 * value and the damage segment eases toward zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Components
{
    public class HealthBar : MonoBehaviour
    {
        private float _maxHealth;
        private float _health;
        private float _damage;
        private float _actualHealth;
        private bool _updatingHealth;

        /// <summary>
        /// Fills are fractions of the maximum, so max 200, health 150 and damage 20 give 0.75 and
        /// 0.85.
        /// </summary>
        private float FillHealth => _maxHealth != 0 ? _health / _maxHealth : 0f;
        private float FillDamage => FillHealth + (_maxHealth == 0 ? 0 : _damage / _maxHealth);

        public float SpeedDown;
        public float SpeedUp;
        public UnityEngine.UI.Image Background;
        public UnityEngine.UI.Image Damage;
        public UnityEngine.UI.Image Health;

        private void Update()
        {
            if (_maxHealth <= 0)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                AddHealth(Random.Range(10, 40));
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                TakeDamage(Random.Range(10, 30));
            }

            _health = Mathf.Lerp(_health, _actualHealth, Time.deltaTime * SpeedUp);
            _damage = Mathf.Lerp(_damage, 0, Time.deltaTime * SpeedDown);

            Damage.fillAmount = FillDamage;
            Health.fillAmount = FillHealth;
        }

        public void SetMaxHealth(int health)
        {
            _maxHealth = health;
            _health = _maxHealth;
            _actualHealth = _health;
        }

        public void SetHealth(int health)
        {
            _health = health;
            _actualHealth = _health;
            _damage = 0;
        }

        public void AddHealth(int amount)
        {
            amount = Mathf.Abs(amount);
            _actualHealth += amount;
            // Healing first shrinks the pending damage segment, never below zero.
            _damage -= amount;
            if (_damage < 0)
            {
                _damage = 0;
            }
        }

        public void TakeDamage(int amount)
        {
            amount = Mathf.Abs(amount);

            _damage += amount;
            // Displayed health drops at once while the same amount moves into the damage segment,
            // so the combined Damage fill stays put and then shrinks.
            _actualHealth -= amount;
            _health -= amount;

            if (_actualHealth < 0)
            {
                _actualHealth = 0;
            }
        }
    }
}
